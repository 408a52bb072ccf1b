/*
 * Encrypts or decrypts one chosen file with the BlowFish class and writes the result into a chosen
 * folder, from a form that uses the Windows CE input panel. Encryption first writes a header:
 * three marker characters, the count of full 16383-byte chunks, the size of the remaining piece,
 * and the source file name. It then writes each encrypted piece prefixed by its 4-byte length.
 * Decryption and GetFilenameFromHeader read that layout back at fixed offsets. The work loops call
 * Application.DoEvents so a Cancel click can set doCancel, and processStarted and processEnded
 * move the controls between busy and idle states, while interface text comes from a multilang
 * lookup whose chosen language is kept in the registry.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;
using CybeNex;
using BlowfishLibrary;

namespace EvviTor
{
    /// <summary>
    /// Main form that holds every control, the chosen language and the cancel flag used during a
    /// run.
    /// </summary>
    public class EvviTor : System.Windows.Forms.Form
    {
        private System.Windows.Forms.TextBox sourceBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button sourceButton;
        private System.Windows.Forms.ComboBox actionBox;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox destFolderBox;
        private System.Windows.Forms.TextBox destFileBox;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private Microsoft.WindowsCE.Forms.InputPanel inputPanel;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.ProgressBar pBar;
        private System.Windows.Forms.Button cancel;
        private System.Windows.Forms.Button actButton;
        /// <summary>
        /// Set by cancel_Click, reset to false by processStarted, and read after each full chunk in
        /// both work loops.
        /// </summary>
        bool doCancel;

        /// <summary>
        /// Supplies interface text by key through its indexer, such as applLang["encrypt"], for
        /// whichever language was last passed to SetLanguage.
        /// </summary>
        private multilang applLang;
        private System.Windows.Forms.MenuItem menuItem4;
        private System.Windows.Forms.MenuItem menuItemLang;
        /// <summary>
        /// Language name read from the registry, or "English" when the key could not be read; it is
        /// applied only in OnLoad, once the language menu exists.
        /// </summary>
        string lastLanguage;

        public EvviTor()
        {
            //
            // Required for Windows Form Designer support
            //
            string	language="";

            InitializeComponent();
            
            // A zero return is treated as having read the stored value; any other result creates
            // the key with "English" as the default.
            if (Registry.GetStringValue("EvviTor", "Language", ref language) == 0)
            {
                lastLanguage = language;
            }
            else
            {
                Registry.CreateKey("EvviTor");
                Registry.CreateValueString("EvviTor", "Language", "English");
                lastLanguage = "English";
            }
            // The lookup is built from the namespace name and the folder holding the running
            // module, so language data is looked up next to the program.
            applLang = new multilang(typeof(EvviTor).Namespace, Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName));
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.sourceBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.sourceButton = new System.Windows.Forms.Button();
            this.actionBox = new System.Windows.Forms.ComboBox();
            this.button1 = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.destFolderBox = new System.Windows.Forms.TextBox();
            this.destFileBox = new System.Windows.Forms.TextBox();
            this.pBar = new System.Windows.Forms.ProgressBar();
            this.actButton = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.cancel = new System.Windows.Forms.Button();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.menuItemLang = new System.Windows.Forms.MenuItem();
            // 
            // sourceBox
            // 
            this.sourceBox.Location = new System.Drawing.Point(8, 18);
            this.sourceBox.ReadOnly = true;
            this.sourceBox.Size = new System.Drawing.Size(200, 22);
            this.sourceBox.Text = "";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 0);
            this.label1.Size = new System.Drawing.Size(176, 20);
            this.label1.Text = "Source File";
            // 
            // sourceButton
            // 
            this.sourceButton.Location = new System.Drawing.Point(208, 18);
            this.sourceButton.Size = new System.Drawing.Size(24, 22);
            this.sourceButton.Text = "..";
            this.sourceButton.Click += new System.EventHandler(this.sourceButton_Click);
            // 
            // actionBox
            // 
            this.actionBox.Items.Add("Encrypt");
            this.actionBox.Items.Add("Decrypt");
            this.actionBox.Location = new System.Drawing.Point(8, 106);
            this.actionBox.Size = new System.Drawing.Size(136, 24);
            this.actionBox.SelectedIndexChanged += new System.EventHandler(this.actionBox_SelectedIndexChanged);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(208, 59);
            this.button1.Size = new System.Drawing.Size(24, 22);
            this.button1.Text = "..";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(8, 40);
            this.label3.Size = new System.Drawing.Size(224, 20);
            this.label3.Text = "Destination directory";
            // 
            // destFolderBox
            // 
            this.destFolderBox.Location = new System.Drawing.Point(8, 59);
            this.destFolderBox.ReadOnly = true;
            this.destFolderBox.Size = new System.Drawing.Size(200, 22);
            this.destFolderBox.Text = "";
            // 
            // destFileBox
            // 
            this.destFileBox.Location = new System.Drawing.Point(40, 82);
            this.destFileBox.Size = new System.Drawing.Size(192, 22);
            this.destFileBox.Text = "";
            this.destFileBox.LostFocus += new System.EventHandler(this.editFileLostFocus);
            this.destFileBox.GotFocus += new System.EventHandler(this.editFileGotFocus);
            // 
            // pBar
            // 
            this.pBar.Location = new System.Drawing.Point(8, 136);
            this.pBar.Size = new System.Drawing.Size(224, 20);
            this.pBar.Visible = false;
            // 
            // actButton
            // 
            this.actButton.Location = new System.Drawing.Point(152, 106);
            this.actButton.Size = new System.Drawing.Size(80, 24);
            this.actButton.Text = "Encrypt";
            this.actButton.Click += new System.EventHandler(this.actButton_Click);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(8, 83);
            this.label4.Size = new System.Drawing.Size(32, 20);
            this.label4.Text = "File";
            // 
            // openFileDialog
            // 
            this.openFileDialog.InitialDirectory = "/";
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            // 
            // menuItem1
            // 
            this.menuItem1.MenuItems.Add(this.menuItemLang);
            this.menuItem1.MenuItems.Add(this.menuItem4);
            this.menuItem1.MenuItems.Add(this.menuItem3);
            this.menuItem1.MenuItems.Add(this.menuItem2);
            this.menuItem1.Text = "EvviTor";
            // 
            // menuItem3
            // 
            this.menuItem3.Text = "About...";
            this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Text = "Exit";
            this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
            // 
            // cancel
            // 
            this.cancel.Location = new System.Drawing.Point(80, 160);
            this.cancel.Text = "Cancel";
            this.cancel.Visible = false;
            this.cancel.Click += new System.EventHandler(this.cancel_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Text = "-";
            // 
            // menuItemLang
            // 
            this.menuItemLang.Text = "Language";
            // 
            // EvviTor
            // 
            this.BackColor = System.Drawing.Color.LightSteelBlue;
            this.Controls.Add(this.cancel);
            this.Controls.Add(this.actButton);
            this.Controls.Add(this.pBar);
            this.Controls.Add(this.destFileBox);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.destFolderBox);
            this.Controls.Add(this.actionBox);
            this.Controls.Add(this.sourceButton);
            this.Controls.Add(this.sourceBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Menu = this.mainMenu1;
            this.Text = "EvviTor";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.OnClose);
            this.Load += new System.EventHandler(this.OnLoad);

        }

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main() 
        {
            // Starts the message loop on a new form; the constructor runs first and OnLoad runs
            // when the form is shown.
            Application.Run(new EvviTor());
        }

        /// <summary>
        /// Selecting index 0 here is what later makes RefreshLanguageData's saved index valid, and
        /// it sets the button text before the language is applied.
        /// </summary>
        private void OnLoad(object sender, EventArgs e)
        {
            actionBox.SelectedIndex = 0;
            setActionButton();

            MenuItem	newMenu;

            // One checkable submenu item is added per available language, and each item's text is
            // the name later passed to SetLanguage.
            String[]  languages = applLang.AvailableLanguages();
            foreach (String lang in languages)
            {
                newMenu = new MenuItem();
                newMenu.Text = lang;
                menuItemLang.MenuItems.Add(newMenu);
                newMenu.Click += new System.EventHandler(this.menuLangClicked);
            }
            // Applied after the menu is built so RefreshLanguageData can find and check the item
            // whose text matches the current language.
            applLang.SetLanguage(lastLanguage);
            RefreshLanguageData();
        }

        /// <summary>
        /// Switches the language to the clicked item's text and saves it, so the next start's
        /// constructor reads the same choice.
        /// </summary>
        private void menuLangClicked(object sender, System.EventArgs e)
        {
            MenuItem	selectedItem = (MenuItem)sender;
            applLang.SetLanguage(selectedItem.Text);
            Registry.CreateValueString("EvviTor", "Language", selectedItem.Text);
            RefreshLanguageData();
        }

        /// <summary>
        /// Replaces every visible label, button and menu text with the current language's entries
        /// and marks only the matching language item as checked.
        /// </summary>
        private void RefreshLanguageData()
        {
            menuItem2.Text=applLang["exit"];
            label4.Text=applLang["file"];
            label1.Text=applLang["source_file"];
            menuItem3.Text=applLang["about"];
            actButton.Text=applLang["start"];
            cancel.Text=applLang["cancel"];
            // The selected index is kept and restored so that replacing both item texts leaves the
            // same action chosen.
            int	tIndex = actionBox.SelectedIndex;
            actionBox.Items[0] = applLang["encrypt"];
            actionBox.Items[1] = applLang["decrypt"];
            // actButton_Click compares the selected text with applLang["encrypt"] and
            // applLang["decrypt"], so these item texts must stay equal to those entries.
            actionBox.SelectedIndex = tIndex;
            label3.Text=applLang["destination"];

            string	curLang=applLang.GetLanguage();
            foreach (MenuItem mitem in menuItemLang.MenuItems)
            {
                if (mitem.Text == curLang)
                {
                    mitem.Checked = true;
                }
                else
                {
                    mitem.Checked = false;
                }
            }
        }

        private void actionBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            setActionButton();
        }

        /// <summary>
        /// Both actions use the same "start" text; an index other than 0 or 1 leaves the button
        /// text unchanged.
        /// </summary>
        private void setActionButton()
        {
            switch (actionBox.SelectedIndex)
            {
                case 0:actButton.Text = applLang["start"];
                        break;
                case 1:actButton.Text = applLang["start"];
                        break;

            }
        }

        /// <summary>
        /// Joins the dialog's folder and file with a backslash into the source path and proposes a
        /// destination name and action from the file's extension and header.
        /// </summary>
        private void sourceButton_Click(object sender, System.EventArgs e)
        {
            sdir fileDialog = new sdir(1);

            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                sourceBox.Text = fileDialog.SelectedPath + "\\" + fileDialog.SelectedFile;
                // For a ".evlatia" file, a readable header name becomes the destination and the
                // action switches to decrypt. Without one the name falls back to the stem plus
                // ".evlatia" and the action stays as it was, so "notes.evlatia" with a bad header
                // keeps "notes.evlatia".
                if (Path.GetExtension(fileDialog.SelectedFile).ToLower() == ".evlatia")
                {
                    destFileBox.Text = GetFilenameFromHeader(sourceBox.Text);
                    if (destFileBox.Text == "")
                    {
                        destFileBox.Text = Path.GetFileNameWithoutExtension(fileDialog.SelectedFile) + ".evlatia";
                    }
                    else
                    {
                        actionBox.SelectedItem = applLang["decrypt"];
                    }
                }
                else
                {
                    // Any other file is set up for encryption, so "report.doc" proposes
                    // "report.evlatia" in the same folder.
                    destFileBox.Text = Path.GetFileNameWithoutExtension(fileDialog.SelectedFile) + ".evlatia";
                    actionBox.SelectedItem = applLang["encrypt"];
                }
                destFolderBox.Text = fileDialog.SelectedPath;
            }
            fileDialog.Dispose();
        }

        /// <summary>
        /// Returns the original file name stored in an encrypted file's header, or "" when the file
        /// is missing, shorter than 6 bytes, lacks the marker, has an unusable name length, or the
        /// name is not a usable file name.
        /// </summary>
        private string GetFilenameFromHeader(string sourceFile)
        {
            if (!File.Exists(sourceFile))
            {
                return "";
            }
            // The expected marker is three 2-byte chars in BitConverter's byte order, matching
            // what the encrypt path writes at offset 0.
            byte[]	header = new byte[6];
            BitConverter.GetBytes('N').CopyTo(header, 0);
            BitConverter.GetBytes('Y').CopyTo(header, 2);
            BitConverter.GetBytes('X').CopyTo(header, 4);

            byte[]	headerBuffer = new byte[6];

            FileStream	spFile = new FileStream(sourceFile, FileMode.Open, FileAccess.Read);
            spFile.Position = 0;
            int	s = spFile.Read(headerBuffer, 0, 6);
            if (s < 6)
            {
                spFile.Close();
                return "";
            }

            for (int i = 0; i < 6; i++)
            {
                if (header[i] != headerBuffer[i])
                {
                    spFile.Close();
                    return "";
                }
            }

            byte[]		nameLengthBytes = new byte[4];
            // Offset 22 follows the 6-byte marker, the 8-byte chunk count at 6 and the 8-byte
            // remainder size at 14; the name bytes start at 26.
            spFile.Position = 22;
            spFile.Read(nameLengthBytes, 0, 4);
            int	nameLength = BitConverter.ToInt32(nameLengthBytes, 0);
            // The length must be non-negative, even because each char takes two bytes, and fit in
            // the file after offset 26; for example a length of 10 needs a file of at least 36
            // bytes.
            if (nameLength < 0 || nameLength % 2 != 0 || nameLength > spFile.Length - 26)
            {
                spFile.Close();
                return "";
            }

            byte[]		nameBuffer = new byte[nameLength];
            spFile.Position = 26;
            spFile.Read(nameBuffer, 0, nameLength);
            spFile.Close();

            string	filename = "";

            // Rebuilds the name two bytes at a time, the reverse of how the encrypt path wrote it.
            for (int i = 0; i < nameLength; i +=2)
            {
                filename += BitConverter.ToChar(nameBuffer, i);
            }

            // Names containing path or invalid characters, or equal to "." or "..", are rejected
            // so the result can only be used as a plain file name inside the chosen folder.
            if (filename.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || filename == "." || filename == "..")
            {
                return "";
            }

            return filename;
        }

        /// <summary>
        /// Only the destination folder changes; the file name box keeps whatever was proposed or
        /// typed.
        /// </summary>
        private void button1_Click(object sender, System.EventArgs e)
        {
            sdir fileDialog = new sdir(0);

            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                destFolderBox.Text = fileDialog.SelectedPath;
            }
            fileDialog.Dispose();
        }

        /// <summary>
        /// The soft input panel is shown only while the destination name box, the one editable text
        /// field, has focus.
        /// </summary>
        private void editFileGotFocus(object sender, System.EventArgs e)
        {
            inputPanel.Enabled = true;
        }

        private void editFileLostFocus(object sender, System.EventArgs e)
        {
            inputPanel.Enabled = false;        
        }

        /// <summary>
        /// Hides the input panel when the form closes.
        /// </summary>
        private void OnClose(object sender, System.ComponentModel.CancelEventArgs e)
        {
            inputPanel.Enabled = false;        
        }

        private void menuItem2_Click(object sender, System.EventArgs e)
        {
            Application.Exit();
        }

        private void menuItem3_Click(object sender, System.EventArgs e)
        {
            About dlgAbout = new About("EvviTor", "EvviTor v.1.1");
            dlgAbout.ShowDialog();
            dlgAbout.Dispose();
        }

        /// <summary>
        /// Puts the form into its busy state: it shows Cancel and the progress bar and disables the
        /// name box, action list and start button. Resetting doCancel here keeps a click from an
        /// earlier run from cancelling the new one.
        /// </summary>
        private void processStarted()
        {
            cancel.Visible = true;
            cancel.Enabled = true;

            destFileBox.Enabled = false;
            actionBox.Enabled = false;
            actButton.Enabled = false;
            Cursor.Current = Cursors.WaitCursor;
            cancel.Focus();

            pBar.Visible = true;
            pBar.Enabled = true;
            doCancel = false;
        }

        /// <summary>
        /// Returns the controls to their idle state; it is also safe to call when processStarted
        /// never ran, since it only re-enables and hides controls.
        /// </summary>
        private void processEnded()
        {
            pBar.Visible = false;
            pBar.Enabled = false;

            actButton.Enabled = true;
            actionBox.Enabled = true;
            destFileBox.Enabled = true;
            Cursor.Current = Cursors.Default;

            cancel.Visible = false;
            cancel.Enabled = false;
        }

        /// <summary>
        /// Shared failure path for both actions: it closes whichever streams were opened, restores
        /// the idle controls and shows the given warning.
        /// </summary>
        private void processFailed(FileStream fsIn, FileStream fsOut, string dest, string message)
        {
            if (fsIn != null)
            {
                fsIn.Close();
            }
            // The output is removed only when this run opened it; a failure before that leaves a
            // file already at dest alone.
            if (fsOut != null)
            {
                fsOut.Close();
                File.Delete(dest);
            }
            processEnded();
            MessageBox.Show(message, "EvviTor",
                MessageBoxButtons.OK, MessageBoxIcon.Warning,
                MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// Runs the selected action. The action is chosen by comparing the selected item text,
        /// case-insensitively, with the current language's "encrypt" and "decrypt" entries.
        /// </summary>
        private void actButton_Click(object sender, System.EventArgs e)
        {
            if (actionBox.SelectedItem.ToString().ToLower() == applLang["encrypt"].ToLower())
            {
                string	source, dest;

                source = sourceBox.Text;
                // The destination is the folder box and the name box joined with a backslash; an
                // existing file there is overwritten by FileMode.Create below.
                dest = destFolderBox.Text + "\\" + destFileBox.Text;
                if ( !File.Exists(source) )
                {
                    MessageBox.Show("Source file doesn't exist", "EvviTor", 
                                   MessageBoxButtons.OK, MessageBoxIcon.Warning, 
                                   MessageBoxDefaultButton.Button1); 
                    return;
                }
                if ( !Directory.Exists(destFolderBox.Text)  )
                {
                    MessageBox.Show("Destination directory doesn't exist", "EvviTor", 
                        MessageBoxButtons.OK, MessageBoxIcon.Warning, 
                        MessageBoxDefaultButton.Button1); 
                    return;
                }
            
                int		charSize, count;
                uint	buffSize;
                
                byte[]	buffer1, fileHeader, chunksNoBuffer, lastBuffer, final, nameLengthBytes, buffer2;
                long	fileLength, chunksNo, lastBytesNo;
                FileStream	fsIn = null, fsOut = null;

                charSize = 0;
                count = 0;

                // The password is asked for before any file is opened; cancelling the dialog
                // returns without touching the source or destination.
                BlowFish	bf = new BlowFish();
                enterPassword	pwd = new enterPassword(true, ref applLang); 
                if (pwd.ShowDialog() == DialogResult.Cancel)
                {
                    pwd.Dispose();
                    return;
                }
                bf.SetPassword(pwd.Password);
                pwd.Dispose();

                try 
                {
                    fsIn = new FileStream(source, FileMode.Open, FileAccess.Read);

                    // charSize is reused for three things: first the 2-byte char size, then the
                    // name's byte length, then the running write offset while the header is
                    // assembled.
                    charSize = sizeof(char);
                    fileHeader = new byte[charSize * 3];
                    BitConverter.GetBytes('N').CopyTo(fileHeader, 0);
                    BitConverter.GetBytes('Y').CopyTo(fileHeader, charSize);
                    BitConverter.GetBytes('X').CopyTo(fileHeader, 2 * charSize);

                    fileLength = fsIn.Length;
                    // The file is split into full 16383-byte chunks plus a remainder; a 40000-byte
                    // file gives 2 chunks (32766 bytes) and a remainder of 7234.
                    chunksNo = fileLength / 16383;
                    // Marshal.SizeOf on a long gives 8, so the chunk count and remainder each take
                    // 8 bytes, at offsets 6 and 14.
                    chunksNoBuffer = new byte[Marshal.SizeOf(chunksNo)];
                    BitConverter.GetBytes(chunksNo).CopyTo(chunksNoBuffer, 0);

                    lastBytesNo = fileLength % 16383;
                    lastBuffer = new byte[Marshal.SizeOf(lastBytesNo)];
                    BitConverter.GetBytes(lastBytesNo).CopyTo(lastBuffer, 0);

                    string	filename = Path.GetFileName(source);
                    // The name is stored as two bytes per char; "a.txt" gives 10 bytes, stored as
                    // a 4-byte int at offset 22.
                    charSize = filename.Length * 2;
                    nameLengthBytes = new byte[Marshal.SizeOf(charSize)];
                    BitConverter.GetBytes(charSize).CopyTo(nameLengthBytes, 0);

                    count = 0;
                    buffer2 = new byte[charSize];
                    foreach (char name in filename)
                    {
                        BitConverter.GetBytes(name).CopyTo(buffer2, count);
                        count +=2;
                    }
                    // The header is marker, chunk count, remainder, name length and name bytes in
                    // that order. For "a.txt" that is 6+8+8+4+10 = 36 bytes, so the first chunk
                    // starts at offset 36.
                    final = new byte[fileHeader.Length + chunksNoBuffer.Length + lastBuffer.Length + nameLengthBytes.Length + buffer2.Length];
                    fileHeader.CopyTo(final, 0);
                    charSize = fileHeader.Length;
                    chunksNoBuffer.CopyTo(final, charSize);
                    charSize += chunksNoBuffer.Length;
                    lastBuffer.CopyTo(final, charSize);
                    charSize += lastBuffer.Length;
                    nameLengthBytes.CopyTo(final, charSize);
                    charSize += nameLengthBytes.Length;
                    buffer2.CopyTo(final, charSize);

                    // The output file is created only after the header is built, so errors before
                    // this point leave nothing to delete in processFailed.
                    fsOut = new FileStream(dest, FileMode.Create, FileAccess.Write);
                    fsOut.Write(final, 0, final.Length);

                    // The progress maximum is one more than the chunk count, because the final
                    // step after the remainder always adds one; 2 chunks give a maximum of 3,
                    // reached as 1, 2, 3.
                    processStarted();
                    pBar.Maximum = (int)chunksNo+1;
                    pBar.Minimum = 0;
                    pBar.Value = 0;
                        
                    // A one-element placeholder; after each EncryptBytes call the code reads the
                    // result's length from enResult itself.
                    byte[]	enResult = new byte[1];
                    // Lets the form repaint into its busy state before the first chunk is
                    // processed.
                    Application.DoEvents();

                    if (chunksNo > 0)
                    {
                        buffer1 = new byte[16383];
                        while (chunksNo > 0)
                        {
                            fsIn.Read(buffer1, 0, buffer1.Length);
                            // Each chunk is written as a 4-byte uint length followed by the
                            // encrypted bytes, and that length is enResult's, not the 16383 bytes
                            // read, which is what the decrypt loop relies on when it walks the
                            // chunks.
                            bf.EncryptBytes(ref buffer1, ref enResult);
                            buffSize = (uint)enResult.Length;
                            buffer2 = new byte[Marshal.SizeOf(buffSize)];
                            BitConverter.GetBytes(buffSize).CopyTo(buffer2, 0);
                            fsOut.Write(buffer2, 0, buffer2.Length);
                            fsOut.Write(enResult, 0, enResult.Length);
                            chunksNo--;
                            pBar.Value += 1;
                            // Pumping messages here is what lets a Cancel click run cancel_Click
                            // during the loop; the partial output is then closed and deleted.
                            Application.DoEvents();
                            if (doCancel == true)
                            {
                                fsIn.Close();
                                fsOut.Close();
                                File.Delete(dest);
                                processEnded();
                                return;
                            }
                        }
                    }

                    // The remainder piece uses the same length-prefixed layout; a zero remainder
                    // writes nothing, so a file of exactly 16383 bytes holds one chunk and no
                    // trailing piece.
                    if (lastBytesNo != 0)
                    {
                        buffSize = (uint)lastBytesNo;
                        buffer1 = new byte[buffSize];
                        fsIn.Read(buffer1, 0, buffer1.Length);
                        bf.EncryptBytes(ref buffer1, ref enResult);
                        buffSize = (uint)enResult.Length;
                        buffer2 = new byte[Marshal.SizeOf(buffSize)];
                        BitConverter.GetBytes(buffSize).CopyTo(buffer2, 0);
                        fsOut.Write(buffer2, 0, buffer2.Length);
                        fsOut.Write(enResult, 0, enResult.Length);
                    }
                    // This final step runs even when there is no remainder, so the bar ends at its
                    // maximum.
                    pBar.Value += 1;
                    fsIn.Close();
                    fsOut.Close();
                    processEnded();
                    MessageBox.Show(applLang["enc_ok"], "EvviTor",
                        MessageBoxButtons.OK, MessageBoxIcon.Asterisk,
                        MessageBoxDefaultButton.Button1);
                }
                catch (Exception )
                {
                    processFailed(fsIn, fsOut, dest, "Encryption error!!!");
                }
            }
            // This is a separate check rather than an else, and after encryption it only matches
            // if the selected item equals the decrypt entry.
            if (actionBox.SelectedItem.ToString().ToLower() == applLang["decrypt"].ToLower())
            {
                string	source, dest;

                source = sourceBox.Text;
                dest = destFolderBox.Text + "\\" + destFileBox.Text;
                if ( !File.Exists(source) )
                {
                    MessageBox.Show("Source file doesn't exist", "EvviTor", 
                        MessageBoxButtons.OK, MessageBoxIcon.Warning, 
                        MessageBoxDefaultButton.Button1); 
                    return;
                }
                if ( !Directory.Exists(destFolderBox.Text)  )
                {
                    MessageBox.Show("Destination directory doesn't exist", "EvviTor", 
                        MessageBoxButtons.OK, MessageBoxIcon.Warning, 
                        MessageBoxDefaultButton.Button1); 
                    return;
                }
                
                long	chunkStart;
                
                long	chunksNo, lastBytesNo;
                FileStream	fsIn = null, fsOut = null;
                // chunkStart tracks the read position through the chunk area; it starts after the
                // header once the name length is known.
                chunkStart = 0;

                BlowFish	bf = new BlowFish();
                enterPassword	pwd = new enterPassword(false, ref applLang); 
                if (pwd.ShowDialog() == DialogResult.Cancel)
                {
                    pwd.Dispose();
                    return;
                }
                bf.SetPassword(pwd.Password);
                pwd.Dispose();

                try
                {
                    fsIn = new FileStream(source, FileMode.Open, FileAccess.Read);

                    // The same 6-byte marker check as in GetFilenameFromHeader, except that
                    // failures here show a message instead of returning silently.
                    byte[]	fileHeader = new byte[6];
                    BitConverter.GetBytes('N').CopyTo(fileHeader, 0);
                    BitConverter.GetBytes('Y').CopyTo(fileHeader, 2);
                    BitConverter.GetBytes('X').CopyTo(fileHeader, 4);

                    byte[]	fileHeaderBuffer = new byte[6];

                    fsIn.Position = 0;
                    int	s = fsIn.Read(fileHeaderBuffer, 0, 6);
                    if (s < 6)
                    {
                        MessageBox.Show("Reading error, file too small", "EvviTor", 
                            MessageBoxButtons.OK, MessageBoxIcon.Warning, 
                            MessageBoxDefaultButton.Button1); 
                        fsIn.Close();
                        return;
                    }
                    for (int i = 0; i < 6; i++)
                    {
                        if (fileHeader[i] != fileHeaderBuffer[i])
                        {
                            MessageBox.Show("Source file has wrong format or is not encrypted by EvviTor", 
                                "EvviTor", 
                                MessageBoxButtons.OK, MessageBoxIcon.Warning, 
                                MessageBoxDefaultButton.Button1); 
                            fsIn.Close();
                            return;
                        }
                    }

                    // The name length at offset 22 has the same checks as in
                    // GetFilenameFromHeader; failing them throws into the catch, where fsOut is
                    // still null so no file is removed.
                    byte[]		nameLengthBytes = new byte[4];
                    fsIn.Position = 22;
                    fsIn.Read(nameLengthBytes, 0, 4);
                    int	nameLength = BitConverter.ToInt32(nameLengthBytes, 0);
                    if (nameLength < 0 || nameLength % 2 != 0 || nameLength > fsIn.Length - 26)
                    {
                        throw new InvalidDataException();
                    }


                    byte[]		nameBuffer = new byte[nameLength];
                    fsIn.Position = 26;
                    fsIn.Read(nameBuffer, 0, nameLength);

                    string	filename = "";

                    for (int i = 0; i < nameLength; i +=2)
                    {
                        filename += BitConverter.ToChar(nameBuffer, i);
                    }

                    // Chunks begin right after the name; a 10-byte name puts the first length
                    // prefix at offset 36.
                    chunkStart = 26 + nameLength; 

                    // The chunk count and remainder size are read back from their fixed 8-byte
                    // slots at 6 and 14, matching the encrypt layout.
                    byte[]		chunksNoBuffer = new byte[8];
                    fsIn.Position = 6;
                    fsIn.Read(chunksNoBuffer, 0, 8);
                    chunksNo = BitConverter.ToInt64(chunksNoBuffer, 0);
                
                    byte[]		lastBuffer = new byte[8];
                    fsIn.Position = 14;
                    fsIn.Read(lastBuffer, 0, 8);
                    lastBytesNo = BitConverter.ToInt64(lastBuffer, 0);

                    // The output is created only after the header has been fully read and checked.
                    fsOut = new FileStream(dest, FileMode.Create, FileAccess.Write);

                    processStarted();
                    // As with encryption, the bar runs to chunk count plus one, and the last step
                    // comes after the remainder.
                    pBar.Maximum = (int)chunksNo + 1;
                    pBar.Minimum = 0;
                    pBar.Value = 0;

                    uint	buffSize = 0;
                    // Four bytes, since Marshal.SizeOf on a uint gives 4, matching the length
                    // prefix written during encryption.
                    byte[]	intBytes = new byte[Marshal.SizeOf(buffSize)];
                    byte[]	deResult = new byte[1];

                    Application.DoEvents();

                    if (chunksNo > 0)
                    {
                        while (chunksNo > 0)
                        {
                            // Each step seeks to chunkStart, reads the 4-byte length, then moves
                            // past it. A length larger than the bytes left in the file throws
                            // EndOfStreamException, which reaches processFailed and deletes the
                            // output.
                            fsIn.Position = chunkStart;
                            fsIn.Read(intBytes, 0, intBytes.Length);
                            buffSize = BitConverter.ToUInt32(intBytes, 0);
                            chunkStart = chunkStart + intBytes.Length;
                            if (buffSize > fsIn.Length - chunkStart)
                            {
                                throw new EndOfStreamException();
                            }
                            byte[]	outBuffer = new byte[buffSize];
                            fsIn.Position = chunkStart;
                            fsIn.Read(outBuffer, 0, outBuffer.Length);
                            // Any result other than DecOk stops the run. The two password-related
                            // codes show the localized wrong-password text, others show a generic
                            // error, and in both cases the partial output is deleted.
                            int	rez = bf.DecryptBytes(ref outBuffer, ref deResult);
                            if (rez != BlowFish.DecOk)
                            {
                                if (rez == BlowFish.WrongPassword || rez == BlowFish.BadInputDataOrWrongPass)
                                {
                                    MessageBox.Show(applLang["wrong_password"], "EvviTor",
                                        MessageBoxButtons.OK, MessageBoxIcon.Warning, 
                                        MessageBoxDefaultButton.Button1);
                                }
                                else
                                {
                                    MessageBox.Show("Decryption error!!!", "EvviTor",
                                        MessageBoxButtons.OK, MessageBoxIcon.Warning, 
                                        MessageBoxDefaultButton.Button1);
                                }
                                fsIn.Close();
                                fsOut.Close();
                                File.Delete(dest);
                                processEnded();
                                return;
                            }
                            fsOut.Write(deResult, 0, deResult.Length);
                            chunksNo--;
                            // Moves past the encrypted bytes just read, so the next iteration's
                            // seek lands on the next length prefix.
                            chunkStart += outBuffer.Length; 
                            pBar.Value += 1;

                            Application.DoEvents();
                            // As in encryption, cancellation is checked only between full chunks;
                            // the partial output is deleted.
                            if (doCancel == true)
                            {
                                fsIn.Close();
                                fsOut.Close();
                                File.Delete(dest);
                                processEnded();
                                return;
                            }
                        }
                    }

                    // The remainder piece is read only when the header's remainder size is
                    // non-zero, using the same prefix, bounds check and result handling as the
                    // chunks.
                    if (lastBytesNo != 0)
                    {
                        fsIn.Position = chunkStart;
                        fsIn.Read(intBytes, 0, intBytes.Length);
                        buffSize = BitConverter.ToUInt32(intBytes, 0);
                        chunkStart = chunkStart + intBytes.Length;
                        if (buffSize > fsIn.Length - chunkStart)
                        {
                            throw new EndOfStreamException();
                        }
                        byte[]	outBuffer = new byte[buffSize];
                        fsIn.Position = chunkStart;
                        fsIn.Read(outBuffer, 0, outBuffer.Length);
                        int	rez = bf.DecryptBytes(ref outBuffer, ref deResult);
                        if (rez != BlowFish.DecOk)
                        {
                            if (rez == BlowFish.WrongPassword || rez == BlowFish.BadInputDataOrWrongPass)
                            {
                                MessageBox.Show(applLang["wrong_password"], "EvviTor",
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning, 
                                    MessageBoxDefaultButton.Button1);
                            }
                            else
                            {
                                MessageBox.Show("Decryption error!!!", "EvviTor",
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning, 
                                    MessageBoxDefaultButton.Button1);
                            }
                            fsIn.Close();
                            fsOut.Close();
                            File.Delete(dest);
                            processEnded();
                            return;
                        }
                        fsOut.Write(deResult, 0, deResult.Length);
                    }

                    pBar.Value += 1;

                    fsIn.Close();
                    fsOut.Close();
                    processEnded();
                    MessageBox.Show(applLang["dec_ok"], "EvviTor",
                        MessageBoxButtons.OK, MessageBoxIcon.Asterisk,
                        MessageBoxDefaultButton.Button1);
                }
                catch (Exception )
                {
                    processFailed(fsIn, fsOut, dest, "Decryption error!!!");
                }
            }
        }

        /// <summary>
        /// Only raises the flag; the running loop notices it after its next DoEvents call and does
        /// the cleanup itself.
        /// </summary>
        private void cancel_Click(object sender, System.EventArgs e)
        {
            doCancel = true;
        }
    }
}
