/*
 * Runs whole encrypt and decrypt jobs through the main window, answering its dialogs as a user
 * would. Start fills the source, folder and file boxes, chooses the action, presses Start and
 * types the password into any password dialog; it returns the texts of the message boxes that
 * opened, so each test asserts exactly what the user was told. The tests cover a round trip
 * through the pickers, a wrong password, bad sources and folders, failures in the middle of a job,
 * and Cancel during a run. Along with the messages, they check that a failed or cancelled job
 * leaves no output file and that the window is ready for the next job.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using EvviTor;
using Xunit;

public class FileJobTests
{
    static void Press(Form main, string button)
    {
        Ui.Get<Button>(main, button).PerformClick();
    }

    /// <summary>Fills the main window's boxes, presses Start and types password twice where asked.</summary>
    static List<string> Start(Form main, int action, string source, string folder, string file, string password)
    {
        Ui.Get<TextBox>(main, "sourceBox").Text = source;
        Ui.Get<TextBox>(main, "destFolderBox").Text = folder;
        Ui.Get<TextBox>(main, "destFileBox").Text = file;
        Ui.Get<ComboBox>(main, "actionBox").SelectedIndex = action;
        // Message boxes are recorded by Answering itself, so only the password dialog needs an
        // answer here.
        return Ui.Answering(() => Press(main, "actButton"), f => { if (f is enterPassword) Ui.Password(f, password, password); });
    }

    [Fact]
    public void EncryptThenDecryptThroughThePickersGivesBackTheSameBytes()
    {
        string dir = Ui.TempFolder(), outDir = Ui.TempFolder();
        // 2 · 16383 + 7235 = 40001 bytes of random data from a fixed seed.
        byte[] data = new byte[2 * 16383 + 7235];
        new System.Random(1).NextBytes(data);
        File.WriteAllBytes(Path.Combine(dir, "data.bin"), data);
        var main = Ui.MainWindow();
        TextBox destFile = Ui.Get<TextBox>(main, "destFileBox");
        ComboBox action = Ui.Get<ComboBox>(main, "actionBox");

        // Choosing a plain file proposes the same name with .evlatia and the Encrypt action.
        Ui.Answering(() => Press(main, "sourceButton"), f => { if (f is sdir) Ui.Pick(f, dir, "data.bin"); });
        Assert.Equal("data.evlatia", destFile.Text);
        Assert.Equal(0, action.SelectedIndex);
        List<string> messages = Ui.Answering(() => Press(main, "actButton"),
            f => { if (f is enterPassword) Ui.Password(f, "secret", "secret"); });
        Assert.Equal(new[] { "The file was encrypted" }, messages);

        // Another reader keeps the file open; picking it only reads its header.
        using (File.OpenRead(Path.Combine(dir, "data.evlatia")))
            Ui.Answering(() => Press(main, "sourceButton"), f => { if (f is sdir) Ui.Pick(f, dir, "data.evlatia"); });
        // The header of the encrypted file switches the action to Decrypt and brings back the name
        // data.bin.
        Assert.Equal("data.bin", destFile.Text);
        Assert.Equal(1, action.SelectedIndex);
        // button1 picks only the destination folder, so no file is given.
        Ui.Answering(() => Press(main, "button1"), f => { if (f is sdir) Ui.Pick(f, outDir, null); });
        // Decryption asks for the password once, so only the first box is filled.
        messages = Ui.Answering(() => Press(main, "actButton"), f => { if (f is enterPassword) Ui.Password(f, "secret"); });
        Assert.Equal(new[] { "The file was decrypted" }, messages);
        Assert.Equal(data, File.ReadAllBytes(Path.Combine(outDir, "data.bin")));
        main.Close();
    }

    [Fact]
    public void WrongPasswordIsRefusedAndLeavesNoOutput()
    {
        string dir = Ui.TempFolder();
        // 40000 zero bytes, encrypted with "right" and then decrypted with "wrong".
        File.WriteAllBytes(Path.Combine(dir, "a.txt"), new byte[40000]);
        var main = Ui.MainWindow();
        Start(main, 0, Path.Combine(dir, "a.txt"), dir, "a.evlatia", "right");

        List<string> messages = Start(main, 1, Path.Combine(dir, "a.evlatia"), dir, "out.txt", "wrong");
        Assert.Equal(new[] { "Wrong password" }, messages);
        // A refused password leaves no output file behind.
        Assert.False(File.Exists(Path.Combine(dir, "out.txt")));
        main.Close();
    }

    [Fact]
    public void BadSourcesAndFoldersAreRefused()
    {
        string dir = Ui.TempFolder(), plain = Path.Combine(dir, "plain.txt"), tiny = Path.Combine(dir, "tiny.evlatia");
        File.WriteAllText(plain, "not encrypted by the program");
        // Two characters are fewer bytes than the header needs.
        File.WriteAllText(tiny, "NY");
        var main = Ui.MainWindow();

        Assert.Equal(new[] { "Source file has wrong format or is not encrypted by EvviTor" }, Start(main, 1, plain, dir, "out", "pw"));
        Assert.Equal(new[] { "Reading error, file too small" }, Start(main, 1, tiny, dir, "out", "pw"));
        Assert.False(File.Exists(Path.Combine(dir, "out")));
        // Both actions check that the source file and the destination folder exist.
        foreach (int action in new[] { 0, 1 })
        {
            Assert.Equal(new[] { "Source file doesn't exist" }, Start(main, action, Path.Combine(dir, "none"), dir, "out", "pw"));
            Assert.Equal(new[] { "Destination directory doesn't exist" }, Start(main, action, plain, Path.Combine(dir, "none"), "out", "pw"));
        }
        main.Close();
    }

    [Fact]
    public void FailuresAreReportedKeepAnOlderFileAndRestoreTheWindow()
    {
        string dir = Ui.TempFolder(), source = Path.Combine(dir, "a.txt"), older = Path.Combine(dir, "a.evlatia"), damaged = Path.Combine(dir, "x.evlatia");
        File.WriteAllText(source, "plain");
        File.WriteAllText(older, "an older file");
        // The signature, then a negative chunk count, no last chunk and the name "x".
        File.WriteAllBytes(damaged, Encoding.Unicode.GetBytes("NYX").Concat(BitConverter.GetBytes(-5L)).Concat(new byte[8])
            .Concat(BitConverter.GetBytes(2)).Concat(Encoding.Unicode.GetBytes("x")).ToArray());
        var main = Ui.MainWindow();

        // Another program holds the source, so it cannot be read.
        using (new FileStream(source, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            Assert.Equal(new[] { "Encryption error!!!" }, Start(main, 0, source, dir, "a.evlatia", "pw"));
        // The failed encryption left the existing file of the same name unchanged.
        Assert.Equal("an older file", File.ReadAllText(older));

        // The damaged header makes decryption fail, and no output is left.
        Assert.Equal(new[] { "Decryption error!!!" }, Start(main, 1, damaged, dir, "out", "pw"));
        Assert.False(File.Exists(Path.Combine(dir, "out")));
        // After a failure the Cancel button is hidden again and Start is enabled.
        Assert.False(Ui.Get<Button>(main, "cancel").Visible);
        Assert.True(Ui.Get<Button>(main, "actButton").Enabled);
        main.Close();
    }

    [Fact]
    public void CancelDuringARunLeavesNoOutput()
    {
        string dir = Ui.TempFolder();
        // 8 << 20 is 8388608 bytes, enough for the run to last until the progress bar shows.
        File.WriteAllBytes(Path.Combine(dir, "big.bin"), new byte[8 << 20]);
        var main = Ui.MainWindow();
        Ui.Get<TextBox>(main, "sourceBox").Text = Path.Combine(dir, "big.bin");
        Ui.Get<TextBox>(main, "destFolderBox").Text = dir;
        Ui.Get<TextBox>(main, "destFileBox").Text = "big.evlatia";
        Ui.Get<ComboBox>(main, "actionBox").SelectedIndex = 0;

        // While the job runs, the callback is handed the main window; once the progress bar is
        // visible, it presses Cancel.
        List<string> messages = Ui.Answering(() => Press(main, "actButton"), f =>
        {
            if (f is enterPassword) Ui.Password(f, "pw", "pw");
            else if (Ui.Get<ProgressBar>(main, "pBar").Visible) Press(main, "cancel");
        });
        // Cancelling shows no message box.
        Assert.Empty(messages);
        // The partly written output is removed.
        Assert.False(File.Exists(Path.Combine(dir, "big.evlatia")));
        Assert.False(Ui.Get<Button>(main, "cancel").Visible);
        Assert.True(Ui.Get<Button>(main, "actButton").Enabled);
        main.Close();
    }
}
