/*
 * Implements a modal directory or file picker with a tree of folders and, in file mode, a list of
 * files in the selected folder. Tree levels load on demand: each selection refills the selected
 * node's children from disk and, in file mode, reloads the file list. Full paths are rebuilt by
 * walking from a node up to the root. Only the toolbar's Ok or Cancel can close the dialog,
 * through a flag the Closing handler checks. Callers then read SelectedPath or SelectedFile.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.IO;
using System.ComponentModel;

namespace EvviTor{
	// use mode in constructor: 
	// 0 - commun - like FolderDialog
	//		Ok button set paths to only directories
	// 1 - specific - like OpenFileDialog
	//		files in the second listbox

	public class sdir : Form{
		private ToolBar dirToolbar;
		private ToolBarButton toolBarButton1;
		private ToolBarButton okButton;
		private ToolBarButton cancelButton;
		private TreeView treeView1;
		
		private Icon ok;
		private Icon cancel;
		private Icon folder_closed;
		private Icon folder_open;
		private ImageList imL;
		
		/// <summary>
		/// Full folder path starting with a backslash. In mode 0 it is set by Ok. In mode 1 it is
		/// set on every selection, so it names the chosen file's folder.
		/// </summary>
		private string path;
		/// <summary>
		/// Holds only the bare file name from the list; join it with SelectedPath to get a full
		/// path.
		/// </summary>
		private string currentFile;
		private ListBox filesList;
		private int mode;
		/// <summary>
		/// Stays false until Ok succeeds or Cancel is pressed, so OnClosing refuses every other
		/// close attempt.
		/// </summary>
		private bool reallyClose;
		
		public string SelectedPath {
			get{return path;}
		}
		
		public string SelectedFile {
			get {return currentFile;}
		}
		
		/// <summary>
		/// Pass 0 to pick a directory. Pass 1 to also show and fill the file list.
		/// </summary>
		public sdir(int m)
			{
                            
			InitializeComponent();
                            
			mode = m;
			
			imL = new ImageList();
			Assembly a = Assembly.GetExecutingAssembly();
		
			Stream strm = a.GetManifestResourceStream("EvviTor.ok.ico");
			ok = new Icon(strm);
			strm.Close();
			// The order of the four Add calls fixes the image indices used throughout: 0 ok, 1
			// cancel, 2 closed folder, 3 open folder.
			imL.Images.Add(ok);
			
			strm = a.GetManifestResourceStream("EvviTor.delete.ico");
			cancel = new Icon(strm);
			strm.Close();
			imL.Images.Add(cancel);
			
			strm = a.GetManifestResourceStream("EvviTor.closed_folder.ico");
			folder_closed = new Icon(strm);
			strm.Close();
			imL.Images.Add(folder_closed);
			
			strm = a.GetManifestResourceStream("EvviTor.open_folder.ico");
			folder_open = new Icon(strm);
			strm.Close();
			imL.Images.Add(folder_open);
			
			dirToolbar.ImageList = imL;
			treeView1.ImageList = imL;
			
			reallyClose = false;

			okButton.ImageIndex = 0;
			cancelButton.ImageIndex = 1;
			
			}
			
		protected override void Dispose(bool disposing){ 
			base.Dispose (disposing);
			}
		
		private void InitializeComponent()
			{

			this.dirToolbar = new System.Windows.Forms.ToolBar();
			this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
			this.okButton = new System.Windows.Forms.ToolBarButton();
			this.cancelButton = new System.Windows.Forms.ToolBarButton();
			this.treeView1 = new System.Windows.Forms.TreeView();
			this.filesList = new System.Windows.Forms.ListBox();

			//
			// dirToolbar
			//

			this.dirToolbar.Buttons.Add(this.toolBarButton1);
			this.dirToolbar.Buttons.Add(this.okButton);
			this.dirToolbar.Buttons.Add(this.cancelButton);
			// The device kept the toolbar in its bottom bar; here it docks at the form's bottom.
			this.dirToolbar.Dock = System.Windows.Forms.DockStyle.Bottom;

			this.dirToolbar.ButtonClick +=
				new System.Windows.Forms.ToolBarButtonClickEventHandler(this.dirToolbar_ButtonClick);

			//
			// toolBarButton1
			//

			this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;

			//
			// treView
			//

			this.treeView1.ImageIndex = -1;
			this.treeView1.SelectedImageIndex = -1;
			this.treeView1.Size = new System.Drawing.Size(88, 72);

			//
			// filesList
			//
			this.filesList.Location = new System.Drawing.Point(8, 96);
			this.filesList.Size = new System.Drawing.Size(112, 50);

			//
			// sdir
			//
			this.BackColor = System.Drawing.Color.LightSteelBlue;
			this.Controls.Add(this.filesList);
			this.Controls.Add(this.treeView1);
			this.Controls.Add(this.dirToolbar);
			this.Text = "sdir";
			this.Closing += new System.ComponentModel.CancelEventHandler(OnClosing);
			this.Load += new System.EventHandler(OnLoad);

		}

                private void OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
				{
				// Cancelling the event keeps the form open. Toolbar paths set the flag before
				// calling Close, so they pass through.
				if (!reallyClose)
					{
					e.Cancel = true;
					MessageBox.Show("Please, use buttons in the toolbar to approve your choice or cancel this dialog","Password Storage",MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1);
					}
				}

		
		private void dirToolbar_ButtonClick(object sender,System.Windows.Forms.ToolBarButtonClickEventArgs e)
			{
			// Buttons are matched by their position in the toolbar. Index 0 is the separator and
			// has no case, 1 is Ok and 2 is Cancel, so reordering the Add calls changes the
			// behavior.
			switch (dirToolbar.Buttons.IndexOf(e.Button))
				{
				case 1: // Ok button
					if (mode == 0)
						{
						TreeNode current_node = treeView1.SelectedNode;
						if (current_node != null)
							{
							reallyClose = true;
							path = current_node.Text;
							// Prefixes each ancestor's name, and the root adds only a backslash.
							// For example, Temp under My Documents becomes My Documents\Temp, then
							// \My Documents\Temp. Selecting the root alone leaves the path as a
							// single backslash.
							while(current_node.Parent != null)
								{
								current_node = current_node.Parent;
								if (current_node.Text != @"\")
									{
									path = current_node.Text+@"\"+path;
									}
								else {
									path = @"\"+path;
									}
								}
							DialogResult = DialogResult.OK;
							Close();
							}
						else {
						      MessageBox.Show("Choose Directory first","EvviTor",MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1);
						      }
						}
					else {
					     if (filesList.SelectedItem == null)
					     	{
						MessageBox.Show("Choose File first","EvviTor",MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1);
					      	}
					      else {
						reallyClose = true;
					        currentFile = filesList.SelectedItem.ToString();
					        DialogResult = DialogResult.OK;
					        Close();
					      }
					}
					break;
					
				case 2:
					reallyClose = true;
					DialogResult = DialogResult.Cancel;
					Close();
					break;
				}
			}
			
		private void OnLoad(object sender, System.EventArgs e)
			{
			if (mode == 0) {
				filesList.Enabled = false;
				filesList.Visible = false;
				treeView1.Size = new System.Drawing.Size(ClientSize.Width, ClientSize.Height - dirToolbar.Height);
			} else {
				// The tree and the list each take half of the client height above the toolbar, and
				// the list starts one pixel below the tree.
				int height = (ClientSize.Height - dirToolbar.Height)/2;
				treeView1.Size = new System.Drawing.Size(ClientSize.Width,height);
				filesList.Size = new System.Drawing.Size(ClientSize.Width,height);
				filesList.Location = new Point(0,height+1);
			}

				// The root node's name is a backslash, which the path-building loops test for.
				// Only its first level is read here; deeper levels fill in when a node is
				// selected.
				TreeNode rootNode = new TreeNode();
				rootNode.Text = @"\";
				rootNode.ImageIndex = 2;
				rootNode.SelectedImageIndex = 3;
				
				treeView1.Nodes.Add(rootNode);	

			string[] folders;
			Array.Sort(folders = Directory.GetDirectories(@"\"));
			
			foreach(string folder in folders)
				{
				TreeNode startNode = new TreeNode();
				// The entries come back as full paths, so only the last part is kept as the name.
				startNode.Text = Path.GetFileName(folder);
				startNode.ImageIndex = 2;
				startNode.SelectedImageIndex = 3;
				
				rootNode.Nodes.Add(startNode);
				}
			rootNode.Expand();
			treeView1.AfterSelect+=new TreeViewEventHandler(checkForCheckedChildrenHandler);
			}
			
		/// <summary>
		/// Rebuilds the path with the same upward walk used by Ok. It then replaces the list with
		/// the sorted bare file names of that folder.
		/// </summary>
		private void ReadFiles()
			{
			if(mode == 1) {
				TreeNode current_node = treeView1.SelectedNode;
				if(current_node != null)
					{
						path = current_node.Text;
						while(current_node.Parent != null)
						{
							current_node = current_node.Parent;
							if (current_node.Text != @"\")
								{
								path = current_node.Text+@"\"+path;
								}
							else {
								path = @"\"+path;
							}
						}
						string[] files;
						Array.Sort(files = Directory.GetFiles(path));
						filesList.Items.Clear();
						foreach(string file in files)
							{
							filesList.Items.Add(Path.GetFileName(file));
							}
					}
				}
			}
			
		
		private void checkForCheckedChildrenHandler(object sender, TreeViewEventArgs e)
			{
			string nodePath;
			TreeNode current_node = e.Node;
			nodePath = current_node.Text;
			// The break at the root changes nothing, because the root has no parent anyway.
			while(current_node.Parent != null)
				{
				current_node = current_node.Parent;
				if (current_node.Text != @"\")
					{
					nodePath = current_node.Text+@"\"+nodePath;
					}
				else {
					nodePath = @"\"+nodePath;
					break;
				}
				}
			// Clearing first means reselecting a node rereads its folder instead of adding
			// duplicate children. It also drops any deeper levels loaded earlier under that node.
			e.Node.Nodes.Clear();
			string[] folders;
			Array.Sort(folders = Directory.GetDirectories(nodePath));

			foreach(string folder in folders)
				{
				current_node = new TreeNode();
				// Only the last part of the full path is kept, so "\My Documents\Temp" gives "Temp".
				current_node.Text = Path.GetFileName(folder);
				current_node.ImageIndex = 2;
				current_node.SelectedImageIndex = 3;
				e.Node.Nodes.Add(current_node);
				}
			e.Node.Expand();
			ReadFiles();
			}
		}
}
