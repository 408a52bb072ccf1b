/*
 * Shows a modal dialog that asks either for a password or for a new one typed twice, with labels
 * taken from a `multilang` table. The OK and Cancel toolbar buttons set `DialogResult` and close
 * the form. The `Closing` handler cancels any other close, so only those buttons end the dialog.
 * After OK, `Password` holds the accepted text. The button icons and image list are created in
 * `OnLoad`, which is why `Dispose` checks for them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CybeNex;

namespace EvviTor
{
	public class enterPassword : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox textBox2;
		private System.Windows.Forms.ToolBar toolBar1;
		private System.Windows.Forms.ToolBarButton okButton;
		private System.Windows.Forms.ToolBarButton cancelButton;
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel;
		private System.Windows.Forms.ImageList imL;
		private string password;
		private Icon ok;
		private Icon cancel;
		/// <summary>
		/// Set by the toolbar handler just before `Close`; while it is false, `onClose` refuses to
		/// close the form.
		/// </summary>
		private bool reallyClose;

		private multilang mLang;

		public string Password
		{
			get { return password; }
		}

		public enterPassword(bool new_pass, ref multilang lang)
		{
			mLang = lang;
			InitializeComponent();
			reallyClose = false;
			// The mode chosen here is read back later through `label2.Visible` by the OK handler.
			if(new_pass)
			{
				label2.Visible=true;
				textBox2.Visible=true;
				label1.Text = mLang["new_password"];
				textBox1.Text = "";
				label2.Text = mLang["confirm_password"];
				textBox2.Text = "";
			}
			else
			{
				label2.Visible=false;
				textBox2.Visible=false;
				label1.Text = mLang["enter_password"];
				textBox1.Text = "";
			}
		}

		protected override void Dispose( bool disposing )
		{
			// The icons and their image list exist only once OnLoad has run.
			if( disposing && imL != null )
			{
				imL.Dispose();
				ok.Dispose();
				cancel.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.textBox2 = new System.Windows.Forms.TextBox();
			this.toolBar1 = new System.Windows.Forms.ToolBar();
			this.okButton = new System.Windows.Forms.ToolBarButton();
			this.cancelButton = new System.Windows.Forms.ToolBarButton();
			this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel();
			// 
			// textBox1
			// 
			this.textBox1.Location = new System.Drawing.Point(16, 27);
			this.textBox1.PasswordChar = '*';
			this.textBox1.Size = new System.Drawing.Size(208, 22);
			this.textBox1.Text = "textBox1";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 6);
			this.label1.Size = new System.Drawing.Size(208, 20);
			this.label1.Text = "Enter password";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(16, 57);
			this.label2.Size = new System.Drawing.Size(208, 20);
			this.label2.Text = "Enter password again";
			// 
			// textBox2
			// 
			this.textBox2.Location = new System.Drawing.Point(16, 79);
			this.textBox2.PasswordChar = '*';
			this.textBox2.Size = new System.Drawing.Size(208, 22);
			this.textBox2.Text = "textBox2";
			// 
			// toolBar1
			// 
			this.toolBar1.Buttons.Add(this.okButton);
			this.toolBar1.Buttons.Add(this.cancelButton);
			this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
			// The device kept the toolbar in its bottom bar; here it docks at the form's bottom.
			this.toolBar1.Dock = System.Windows.Forms.DockStyle.Bottom;
			// 
			// enterPassword
			// 
			this.BackColor = System.Drawing.Color.LightSteelBlue;
			this.Controls.Add(this.textBox2);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.toolBar1);
			this.Text = "Password";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.onClose);
			this.Load += new System.EventHandler(this.OnLoad);

		}

		private void OnLoad(object sender, System.EventArgs e)
		{
			// Image indices 0 and 1 follow the order in which the icons are added.
			imL = new ImageList();
			System.Reflection.Assembly assm;
			assm = System.Reflection.Assembly.GetExecutingAssembly();
			System.IO.Stream s;
			s = assm.GetManifestResourceStream("EvviTor.ok.ico");
			ok = new Icon(s);
			s.Close();
			imL.Images.Add(ok);
			s = assm.GetManifestResourceStream("EvviTor.delete.ico");
			cancel = new Icon(s);
			s.Close();
			imL.Images.Add(cancel);
			toolBar1.ImageList = imL;
			okButton.ImageIndex = 0;
			cancelButton.ImageIndex = 1;
			// Shows the soft input panel while the dialog is open; each closing path disables it
			// again first.
			inputPanel.Enabled = true;
			textBox1.Focus();
		}

		private void toolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Index 0 is OK and 1 is Cancel, following the order of `Buttons.Add` in
			// `InitializeComponent`.
			switch(toolBar1.Buttons.IndexOf(e.Button))
			{
				case 0:
				if(label2.Visible == false)
				{
					if(textBox1.Text != "")
					{
						password = textBox1.Text;
						inputPanel.Enabled = false;
						reallyClose = true;
						this.DialogResult = DialogResult.OK;
						this.Close();
					}
					else
						MessageBox.Show(mLang["empty_password"], "EvviTor", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
				}
				else
				{
					// For example, "abc" and "abd" show `confirm_failed` and clear both boxes,
					// while an empty first box shows `empty_password` whatever the second holds.
					if((textBox1.Text != "") && (textBox1.Text == textBox2.Text))
					{
						password = textBox1.Text;
						inputPanel.Enabled = false;
						reallyClose = true;
						this.DialogResult = DialogResult.OK;
						this.Close();
					}
					else
					{
						if(textBox1.Text != "")
						{
							MessageBox.Show(mLang["confirm_failed"], "EvviTor", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
							// Both boxes are emptied so the user types the password and its
							// confirmation again.
							textBox1.Text = textBox2.Text = "";
						}
						else
							MessageBox.Show(mLang["empty_password"], "EvviTor", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
					}
				}
				break;
				case 1:
				inputPanel.Enabled = false;
				reallyClose = true;
				this.DialogResult = DialogResult.Cancel;
				this.Close();
				break;
				default: break;
			}
		}

		private void onClose(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(reallyClose == false)
			{
				// Blocks closing by any other route, such as the window's own close control.
				e.Cancel = true;
			}
		}
	}
}
