/*
 * Builds a fixed-size about dialog in code. It shows a logo from an embedded resource, a read-only
 * license text box, the program name passed in by the caller, an Ok button that closes the form,
 * and a label drawn as a link. Mouse presses on the form and on that label go to one hit test.
 * When a press falls inside the label's bounds, that test starts the device browser through a
 * native CreateProcess call.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;
using System.Reflection;

namespace CybeNex{
	public class About:Form{

		private PictureBox pic;
		private Button ok;
		private Label linkLabel;
		private TextBox license;
		private Label NameLabel;
		
		
		
		/// <summary>
		/// The startup info is a plain byte array. LinkClick passes a zeroed 128-byte buffer and
		/// does not look at the int result.
		/// </summary>
		[DllImport("coredll")]
		private static extern int CreateProcess(string pName,
		string cmdLine,
		IntPtr processAttr,
		IntPtr threadAttr,
		int boolInheritHandles,
		int dwCreationFlags,
		IntPtr lpEnvironment,
		IntPtr lpCurrentDir,
		byte[] si,
		ProcessInfo pi);
		
		/// <summary>
		/// NameSpace must match the prefix of the embedded resource, so "EvviTor" gives
		/// "EvviTor.logo.gif". A wrong prefix yields no stream and the Bitmap constructor
		/// fails.
		/// </summary>
		public About(string NameSpace,string program_name)
			{
			Assembly TempAssembly = Assembly.GetExecutingAssembly();
			System.IO.Stream TempStream = TempAssembly.GetManifestResourceStream(NameSpace+".logo.gif");
			System.Drawing.Bitmap img = new System.Drawing.Bitmap(TempStream);
			
			// Every control has an absolute position and size, so the layout assumes a narrow
			// form. The 240-pixel link label and the name label ending at 232 set the width the
			// logo, link and button are placed for.
			pic = new PictureBox();
			pic.Image = img;
			pic.Location = new Point(20,185);
			pic.Size = new Size(200,25);
			Controls.Add(pic);
			
			ok = new Button();
			ok.Font = new System.Drawing.Font("Arial",8,FontStyle.Bold);
			ok.Text = "Ok";
			ok.Location = new Point(100,250);
			ok.Size = new Size(40,20);
			Controls.Add(ok);
			ok.Click +=new EventHandler(ExitClick);
			
			// The link is a plain Label styled to look like a link. Clicks on it reach LinkClick
			// from the label's MouseDown, moved into form coordinates.
			linkLabel = new Label();
			linkLabel.Location = new Point(0,225); 
			linkLabel.Size = new Size(240,30);
			
			
			linkLabel.Font = new Font("Arial",9,FontStyle.Bold | FontStyle.Underline);
			linkLabel.Text = "http://www.product.example";
			linkLabel.ForeColor = Color.DarkBlue;
			linkLabel.TextAlign = ContentAlignment.TopCenter;

			Controls.Add(linkLabel);
			
			FormBorderStyle = FormBorderStyle.FixedDialog;
			
			MouseDown += new MouseEventHandler(LinkClick);
			// For example, a press at (10,5) inside the label becomes (10,230) on the form,
			// because the label sits at (0,225). Presses on the form itself need no shift, since
			// they already arrive in form coordinates.
			linkLabel.MouseDown += delegate(object sender, MouseEventArgs e) { LinkClick(sender, new MouseEventArgs(e.Button, e.Clicks, e.X + linkLabel.Left, e.Y + linkLabel.Top, e.Delta)); };
			
			
				
			license = new TextBox();
			license.Multiline = true;
			license.ReadOnly = true;
			license.ScrollBars = ScrollBars.Vertical;
			license.AcceptsReturn = true;
			license.Font = new Font("Arial",8,FontStyle.Regular);
			license.Location = new Point(20,35);
			license.Size = new Size(200,140);
			// This sets the form's background, not the text box's, even though it sits among the
			// license settings.
			BackColor = Color.LightSteelBlue;
			license.Text = "   License Agreement \r\n   This application is "+
					"freeware and is provided on as-is "+
					"basis without warranty of any kind. \r\n   "+
					"This software is for personal use only. If you'd like to "+
					"use this software with any "+
					"other purposes then contact Obrolix Software "+
					"to negotiate an agreement and take permission. "+
					"\r\n   If you use this software you agree to these terms.\r\n    Under this license "+
					"you may: \r\n1. Use this program on "+
					"one or more devices. \r\n"+
					"2. Make copies of the program for use, backup or distributing purposes.\r\n   "+
					"Under this license you MAY NOT: \r\n"+
					"1. Distribute this program or any parts of it for commercial purpose without permission.\r\n"+
					"2. Modify, reverse assemble, reverse compile or otherwise translate the program.\r\n";
			Controls.Add(license);
			
			NameLabel = new Label();
			NameLabel.Font = new Font("Microsoft Sans Serif",10,FontStyle.Bold);
			NameLabel.ForeColor = Color.DarkBlue;
			NameLabel.Location = new Point(8,4);
			NameLabel.Size = new Size(224,20);
			NameLabel.Text = program_name;
			NameLabel.TextAlign = ContentAlignment.TopCenter;
			
			Controls.Add(NameLabel);
			}	
			
		/// <summary>
		/// The bounds are strict, so a press counts only when 0 &lt; X &lt; 240 and 225 &lt; Y &lt;
		/// 255; a press on the label's exact edge does nothing. A hit opens the browser at a fixed
		/// page and leaves this dialog open.
		/// </summary>
		private void LinkClick(object sender, MouseEventArgs e)
			{
			if ( (e.X > (linkLabel.Location.X )) && (e.X < ( linkLabel.Location.X + linkLabel.Size.Width))){
				if ( (e.Y > (linkLabel.Location.Y )) && (e.Y < ( linkLabel.Location.Y + linkLabel.Size.Height))){
					ProcessInfo pi = new ProcessInfo();
       			 		byte[] si = new byte[128];
        				CreateProcess(@"\Windows\iexplore.exe", "http://www.product.example/mobile", 
        					IntPtr.Zero, IntPtr.Zero, 0, 0, IntPtr.Zero, IntPtr.Zero, si, pi);
					}
				}
			}
		
		/// <summary>
		/// Closes the dialog without setting a DialogResult.
		/// </summary>
		private void ExitClick(Object Sender, EventArgs e)
			{
			Close();
			}
			

			
		
		/// <summary>
		/// This class receives the process and thread handles and IDs, in this field order, which
		/// its sequential layout keeps. The values are never read.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public class ProcessInfo
		{
			private int hProcess = 0;
			private int hThread = 0;
			private int processID = 0;
			private int threadID = 0;
		}
	}
	
}
