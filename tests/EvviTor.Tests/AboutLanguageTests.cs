/*
 * Drives the About dialog and the language menu through the real main window, using the Ui helpers
 * to answer modal forms. NativeOutput points descriptor 1 at a temp file with the C library's
 * dup2, so that text printed by native code while an action runs can be read back; the About test
 * uses it to see the request to start the browser. The language test writes language files next to
 * the program, sets the stored language to English, switches languages through the menu, and
 * checks texts, check marks, the registry value and the next start. It puts English back in the
 * registry afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CybeNex;
using Xunit;

public class AboutLanguageTests
{
    static readonly string ProgramDir = Path.GetDirectoryName(typeof(EvviTor.EvviTor).Assembly.Location);

    /// <summary>
    /// Binds the C library's descriptor calls; NativeOutput uses them to swap the standard output
    /// of the whole process, not only Console.
    /// </summary>
    [DllImport("libc")] static extern int dup(int fd);
    [DllImport("libc")] static extern int dup2(int fd, int fd2);
    [DllImport("libc")] static extern int open(string path, int flags, int mode);
    [DllImport("libc")] static extern int close(int fd);

    /// <summary>What native code prints to the standard output while action runs.</summary>
    static string NativeOutput(Action action)
    {
        string file = Path.Combine(Ui.TempFolder(), "stdout");
        // dup(1) keeps a copy of the real output so it can be put back. Mode 438 is 0666 in octal
        // (6·64 + 6·8 + 6). There is no truncate flag, but TempFolder gives a new folder each
        // time, so the file starts empty.
        int saved = dup(1), fd = open(file, 0x41, 438); // O_WRONLY | O_CREAT, 0666
        dup2(fd, 1);
        // The finally step restores descriptor 1 even when the action throws; without it, all
        // later output of the test run would go into the file.
        try { action(); }
        finally { dup2(saved, 1); close(fd); close(saved); }
        return File.ReadAllText(file);
    }

    [Fact]
    public void AboutShowsNameAndLogoAndItsLinkStartsTheBrowser()
    {
        var main = Ui.MainWindow();
        string printed = null;
        // Answering also hands the main window to the callback, so every form other than About is
        // ignored.
        Ui.Answering(() => Ui.Get<MenuItem>(main, "menuItem3").PerformClick(), f =>
        {
            if (!(f is About)) return;
            Assert.Equal("EvviTor v.1.1", Ui.Get<Label>(f, "NameLabel").Text);
            Assert.Equal(new System.Drawing.Size(200, 25), Ui.Get<PictureBox>(f, "pic").Image.Size);
            Label link = Ui.Get<Label>(f, "linkLabel");
            // OnMouseDown is protected, so reflection calls it as a left click at (120, 15) on the
            // link label.
            MethodInfo mouseDown = typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance);
            printed = NativeOutput(() => mouseDown.Invoke(link, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 120, 15, 0) }));
            // Pressing Ok closes the modal About, which lets PerformClick and Answering return.
            Ui.Get<Button>(f, "ok").PerformClick();
        });
        Assert.Contains(@"CreateProcess: \Windows\iexplore.exe http://www.product.example/mobile", printed);
        main.Close();
    }

    [Fact]
    public void LanguageFileIsListedChosenStoredAndUsedAtTheNextStart()
    {
        // Only two files are real language files: other has the wrong root element and broken is
        // not well-formed XML, and neither may appear in the menu.
        string lng = Path.Combine(ProgramDir, "test.lng"), second = Path.Combine(ProgramDir, "second.lng"), other = Path.Combine(ProgramDir, "other.lng"), broken = Path.Combine(ProgramDir, "broken.lng");
        File.WriteAllText(lng, "<language lang=\"Testish\"><source_file>Sourcy</source_file><encrypt>Lock</encrypt><decrypt>Unlock</decrypt></language>");
        File.WriteAllText(second, "<language lang=\"Second\"><encrypt>Zu</encrypt></language>");
        File.WriteAllText(other, "<other lang=\"Other\"/>");
        File.WriteAllText(broken, "<language lang=\"Broken\">");
        // Starting from English makes the first window load English and puts it first in the menu.
        EvviTor.Registry.CreateValueString("EvviTor", "Language", "English");
        try
        {
            var main = Ui.MainWindow();
            MenuItem languages = Ui.Get<MenuItem>(main, "menuItemLang");
            MenuItem english = languages.MenuItems[0], testish = languages.MenuItems.Cast<MenuItem>().First(m => m.Text == "Testish");
            Assert.Equal(new[] { "English", "Second", "Testish" }, languages.MenuItems.Cast<MenuItem>().Select(m => m.Text).OrderBy(t => t));
            testish.PerformClick();
            Assert.Equal("Sourcy", Ui.Get<Label>(main, "label1").Text);
            Assert.Equal(new object[] { "Lock", "Unlock" }, Ui.Get<ComboBox>(main, "actionBox").Items.Cast<object>());
            // test.lng has no tag for label3, so its text becomes "".
            Assert.Equal("", Ui.Get<Label>(main, "label3").Text);
            Assert.True(testish.Checked);
            Assert.False(english.Checked);
            // Tags that the next language lacks give "", not the previous language's text.
            languages.MenuItems.Cast<MenuItem>().First(m => m.Text == "Second").PerformClick();
            Assert.Equal("", Ui.Get<Label>(main, "label1").Text);
            // Second has an encrypt tag but no decrypt tag, which gives "Zu" and "".
            Assert.Equal(new object[] { "Zu", "" }, Ui.Get<ComboBox>(main, "actionBox").Items.Cast<object>());
            // Choosing Testish again leaves Testish in the registry for the restart below.
            testish.PerformClick();
            string stored = null;
            EvviTor.Registry.GetStringValue("EvviTor", "Language", ref stored);
            Assert.Equal("Testish", stored);
            main.Close();

            // A new window reads the stored language while it is built.
            main = Ui.MainWindow();
            Assert.Equal("Sourcy", Ui.Get<Label>(main, "label1").Text);
            main.Close();
        }
        finally
        {
            File.Delete(lng);
            File.Delete(second);
            File.Delete(other);
            File.Delete(broken);
            // Restoring English here, even after a failure, keeps other tests seeing English
            // texts.
            EvviTor.Registry.CreateValueString("EvviTor", "Language", "English");
        }
    }

    [Fact]
    public void UnknownTagsAndLanguagesAreRefused()
    {
        var lang = new multilang("EvviTor", ProgramDir);
        Assert.Equal("Encrypt", lang["encrypt"]);
        // An unknown tag gives "" and does not throw.
        Assert.Equal("", lang["no_such_tag"]);
        // SetLanguage returns false for a language with no file and keeps the current one.
        Assert.False(lang.SetLanguage("Klingon"));
        Assert.Equal("English", lang.GetLanguage());
    }
}
