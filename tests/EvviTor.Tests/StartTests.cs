/*
 * Checks what a first start shows and stores, and that the Exit menu item ends a real message
 * loop.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstStartShowsEnglishTextsAndStoresTheLanguage()
    {
        // false lets the delete go ahead without an error when the key is missing.
        Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(@"Software\EvviTor", false);
        var main = Ui.MainWindow();

        Assert.Equal("Source File", Ui.Get<Label>(main, "label1").Text);
        ComboBox action = Ui.Get<ComboBox>(main, "actionBox");
        Assert.Equal(new object[] { "Encrypt", "Decrypt" }, action.Items.Cast<object>());
        Assert.Equal("Start", Ui.Get<Button>(main, "actButton").Text);
        Assert.Equal("EvviTor", main.Menu.MenuItems[0].Text);
        string language = null;
        Assert.Equal(0, EvviTor.Registry.GetStringValue("EvviTor", "Language", ref language));
        Assert.Equal("English", language);
        main.Close();
    }

    [Fact]
    public void ExitMenuEndsTheMessageLoop()
    {
        var main = new EvviTor.EvviTor();
        bool clicked = false;
        // The timer fires inside the loop started by Application.Run; if the click did not end the
        // loop, Run would never return.
        var timer = new Timer { Interval = 50 };
        timer.Tick += delegate { timer.Stop(); clicked = true; Ui.Get<MenuItem>(main, "menuItem2").PerformClick(); };
        timer.Start();
        Application.Run(main);
        // clicked shows that Run returned after the click.
        Assert.True(clicked);
    }
}
