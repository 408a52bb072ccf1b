/*
 * Opens the dialogs one by one and answers them through Ui.Answering: sdir in file mode (1) and
 * folder mode (0), the source picker of the main window, and enterPassword in its two-box (true)
 * and one-box (false) forms. Answering hands the dialog to the callback again after each message
 * box is closed, so a step counter chooses what to do on each pass. The messages are the texts of
 * the message boxes that opened, in order, and the asserts check them along with DialogResult and
 * the chosen path, file or password.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CybeNex;
using EvviTor;
using Xunit;

public class DialogTests
{
    [Fact]
    public void FilePickerListsTheSelectedFolderAndNeedsAFile()
    {
        string dir = Ui.TempFolder();
        File.WriteAllText(Path.Combine(dir, "b.txt"), "bee");
        File.WriteAllText(Path.Combine(dir, "a.txt"), "ay");
        var picker = new sdir(1);
        int step = 0;
        List<string> messages = Ui.Answering(() => picker.ShowDialog(), f =>
        {
            if (f != picker) return;
            ListBox files = Ui.Get<ListBox>(f, "filesList");
            // On the first pass only the folder is chosen and Ok is pressed, which brings "Choose
            // File first"; the dialog stays open for a second pass.
            if (step++ == 0) Ui.Pick(f, dir, null);
            else
            {
                // The files are listed sorted, even though b.txt was written first.
                Assert.Equal(new object[] { "a.txt", "b.txt" }, files.Items.Cast<object>());
                files.SelectedItem = "b.txt";
                Ui.Click(Ui.Get<ToolBar>(f, "dirToolbar"), 1);
            }
        });
        Assert.Equal(new[] { "Choose File first" }, messages);
        Assert.Equal(DialogResult.OK, picker.DialogResult);
        Assert.Equal("bee", File.ReadAllText(picker.SelectedPath + "\\" + picker.SelectedFile));
    }

    [Fact]
    public void FolderPickerGivesTheSelectedFolderAndClosesOnlyByItsButtons()
    {
        string dir = Ui.TempFolder();
        var picker = new sdir(0);
        int step = 0;
        List<string> messages = Ui.Answering(() => picker.ShowDialog(), f =>
        {
            if (f != picker) return;
            switch (step++)
            {
                // Closing the window does not end the dialog; it shows the message about the
                // toolbar buttons.
                case 0: f.Close(); break;
                case 1:
                    // Ok with no folder selected brings "Choose Directory first".
                    Ui.Get<TreeView>(f, "treeView1").SelectedNode = null;
                    Ui.Click(Ui.Get<ToolBar>(f, "dirToolbar"), 1);
                    break;
                default: Ui.Pick(f, dir, null); break;
            }
        });
        Assert.Equal(new[] { "Please, use buttons in the toolbar to approve your choice or cancel this dialog", "Choose Directory first" }, messages);
        Assert.Equal(DialogResult.OK, picker.DialogResult);
        // SelectedPath uses backslashes, so it is compared after turning them into slashes.
        Assert.Equal(dir, picker.SelectedPath.Replace('\\', '/'));

        picker = new sdir(0);
        // The toolbar's third button cancels.
        Ui.Answering(() => picker.ShowDialog(), f => { if (f == picker) Ui.Click(Ui.Get<ToolBar>(f, "dirToolbar"), 2); });
        Assert.Equal(DialogResult.Cancel, picker.DialogResult);
    }

    [Fact]
    public void SourceWithEvlatiaNameButNoHeaderIsProposedForEncryption()
    {
        string dir = Ui.TempFolder();
        // The name ends in .evlatia but the file lacks the header, so the program treats it as
        // plain and proposes encryption (index 0) with the name kept.
        File.WriteAllText(Path.Combine(dir, "fake.evlatia"), "plain text, no header");
        var main = Ui.MainWindow();
        Ui.Answering(() => Ui.Get<Button>(main, "sourceButton").PerformClick(), f => { if (f is sdir) Ui.Pick(f, dir, "fake.evlatia"); });
        Assert.Equal("fake.evlatia", Ui.Get<TextBox>(main, "destFileBox").Text);
        Assert.Equal(0, Ui.Get<ComboBox>(main, "actionBox").SelectedIndex);
        main.Close();
    }

    /// <summary>
    /// enterPassword takes the language by ref, so each test keeps its own instance in a local
    /// variable.
    /// </summary>
    static multilang English()
    {
        return new multilang("EvviTor", Path.GetDirectoryName(typeof(EvviTor.EvviTor).Assembly.Location));
    }

    [Fact]
    public void NewPasswordMustBeTypedTwiceAlike()
    {
        multilang lang = English();
        // true asks for the password twice.
        var dialog = new enterPassword(true, ref lang);
        int step = 0;
        List<string> messages = Ui.Answering(() => dialog.ShowDialog(), f =>
        {
            if (f != dialog) return;
            switch (step++)
            {
                case 0: Ui.Password(f, "", ""); break;
                case 1: Ui.Password(f, "one", "two"); break;
                default:
                    // After a mismatch both boxes are cleared before the next try.
                    Assert.Equal("", Ui.Get<TextBox>(f, "textBox1").Text);
                    Assert.Equal("", Ui.Get<TextBox>(f, "textBox2").Text);
                    Ui.Password(f, "pw", "pw");
                    break;
            }
        });
        Assert.Equal(new[] { "The password is empty", "The two passwords differ, please type them again" }, messages);
        Assert.Equal(DialogResult.OK, dialog.DialogResult);
        Assert.Equal("pw", dialog.Password);
    }

    [Fact]
    public void SinglePasswordAndCancel()
    {
        multilang lang = English();
        var dialog = new enterPassword(false, ref lang);
        int step = 0;
        List<string> messages = Ui.Answering(() => dialog.ShowDialog(), f =>
        {
            // In the one-box form only the first box counts: "" is refused, and "one" is accepted.
            if (f == dialog) Ui.Password(f, step++ == 0 ? "" : "one");
        });
        Assert.Equal(new[] { "The password is empty" }, messages);
        Assert.Equal("one", dialog.Password);

        dialog = new enterPassword(true, ref lang);
        Ui.Answering(() => dialog.ShowDialog(), f =>
        {
            if (f != dialog) return;
            f.Close();
            // The toolbar's second button cancels, giving Cancel and a null Password.
            Ui.Click(Ui.Get<ToolBar>(f, "toolBar1"), 1);
        });
        Assert.Equal(DialogResult.Cancel, dialog.DialogResult);
        Assert.Null(dialog.Password);
    }
}
