using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

/// <summary>
/// Drives the program's real forms as a user would: controls are reached by their field names,
/// and modal dialogs are answered from a WinForms Timer that finds them in Application.OpenForms.
/// </summary>
static class Ui
{
    const BindingFlags Fields = BindingFlags.NonPublic | BindingFlags.Instance;

    public static T Get<T>(object owner, string name)
    {
        return (T)owner.GetType().GetField(name, Fields).GetValue(owner);
    }

    /// <summary>Runs action; each message box that opens meanwhile is recorded and closed, any
    /// other topmost form (the main window too) is handed to answer.</summary>
    public static List<string> Answering(Action action, Action<Form> answer)
    {
        var messages = new List<string>();
        Exception error = null;
        DateTime deadline = DateTime.Now.AddSeconds(60);
        bool busy = false;
        var timer = new Timer { Interval = 30 };
        timer.Tick += delegate
        {
            Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
            if (busy || top == null) return;
            busy = true;
            top.BeginInvoke((MethodInvoker)delegate
            {
                busy = false;
                if (!timer.Enabled) return;
                FieldInfo text = top.GetType().GetField("msgbox_text", Fields);
                if (text != null)
                {
                    messages.Add((string)text.GetValue(top));
                    top.Close();
                }
                else try
                {
                    if (DateTime.Now > deadline) throw new TimeoutException(top.Text + " stays open");
                    if (answer != null) answer(top);
                }
                catch (Exception e)
                {
                    // A failed answer closes its dialog, so that the test ends instead of waiting.
                    error = error ?? e;
                    FieldInfo reallyClose = top.GetType().GetField("reallyClose", Fields);
                    if (reallyClose != null) reallyClose.SetValue(top, true);
                    if (top.Modal) top.Close();
                }
            });
        };
        timer.Start();
        try { action(); }
        finally { timer.Stop(); timer.Dispose(); }
        if (error != null) throw new Exception("answering a dialog failed", error);
        return messages;
    }

    /// <summary>Clicks a toolbar button where the user sees it: no other control may cover it.</summary>
    public static void Click(ToolBar bar, int index)
    {
        Form form = bar.FindForm();
        Rectangle r = form.RectangleToClient(bar.RectangleToScreen(bar.Buttons[index].Rectangle));
        Assert.DoesNotContain(form.Controls.Cast<Control>(), c => c != bar && c.Visible && c.Bounds.IntersectsWith(r));
        typeof(ToolBar).GetMethod("OnButtonClick", Fields).Invoke(bar, new object[] { new ToolBarButtonClickEventArgs(bar.Buttons[index]) });
    }

    /// <summary>Types into the password dialog and presses its Ok button.</summary>
    public static void Password(Form dialog, string first, string second = null)
    {
        Get<TextBox>(dialog, "textBox1").Text = first;
        Get<TextBox>(dialog, "textBox2").Text = second;
        Click(Get<ToolBar>(dialog, "toolBar1"), 0);
    }

    /// <summary>In a folder dialog, selects the folders down to folder, then file if given, and
    /// presses Ok.</summary>
    public static void Pick(Form dialog, string folder, string file)
    {
        TreeView tree = Get<TreeView>(dialog, "treeView1");
        TreeNode node = tree.Nodes[0];
        tree.SelectedNode = node;
        foreach (string name in folder.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
        {
            node = node.Nodes.Cast<TreeNode>().First(n => n.Text == name);
            tree.SelectedNode = node;
        }
        if (file != null) Get<ListBox>(dialog, "filesList").SelectedItem = file;
        Click(Get<ToolBar>(dialog, "dirToolbar"), 1);
    }

    /// <summary>The main window as Main creates it, shown.</summary>
    public static global::EvviTor.EvviTor MainWindow()
    {
        var main = new global::EvviTor.EvviTor();
        main.Show();
        Application.DoEvents();
        return main;
    }

    static readonly string TempRoot = Path.Combine(Path.GetTempPath(), "evvitor-tests");

    static Ui()
    {
        if (Directory.Exists(TempRoot)) Directory.Delete(TempRoot, true);
    }

    /// <summary>A new empty folder under the temp folder; the next run removes it.</summary>
    public static string TempFolder()
    {
        string dir = Path.Combine(TempRoot, Guid.NewGuid().ToString("N").Substring(0, 8));
        Directory.CreateDirectory(dir);
        return dir;
    }
}
