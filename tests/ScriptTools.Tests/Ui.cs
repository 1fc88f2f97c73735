using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using HaloMap;
using ScriptTools;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the program's windows as a user does: menu clicks on a real ScriptListForm, with every
/// file dialog answered by the next queued path and every message box read and closed.
/// </summary>
public static class Ui
{
    public static List<string> Messages = new List<string>();
    /// <summary>Answers any other modal window of the program.</summary>
    public static Action<Form> OnDialog;
    /// <summary>The button that answers a message box; without it the box is closed.</summary>
    public static string Reply;
    static Queue<string> paths = new Queue<string>();
    static Form clicking;

    /// <summary>
    /// Mono's file dialog first opens the folder it last used, kept in ~/.mono, and on a machine
    /// without one the Desktop, whose absence it reports in a message box of its own.
    /// </summary>
    static Ui() =>
        typeof(Form).Assembly.GetType("System.Windows.Forms.MWFConfig").GetMethod("SetValue").Invoke(null, new object[] { "FileDialog", "LastFolder", TestMap.Folder });

    public static void Run(Action action, params string[] answers)
    {
        foreach (string a in answers) paths.Enqueue(a);
        var timer = new Timer { Interval = 50 };
        timer.Tick += Answer;
        timer.Start();
        try { action(); Application.DoEvents(); }
        finally { timer.Stop(); timer.Dispose(); paths.Clear(); }
    }

    /// <summary>Raises the item's Click, as a click on the open menu does.</summary>
    public static void Click(ToolStripItem item, params string[] answers) =>
        Run(() => typeof(ToolStripItem).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(item, new object[] { EventArgs.Empty }), answers);

    static void Answer(object sender, EventArgs e)
    {
        // A file dialog's form stays in OpenForms, hidden, after it closes.
        foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToList())
        {
            if (f.GetType().Name == "MessageBoxForm")
            {
                Messages.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f));
                Button reply = f.Controls.OfType<Button>().FirstOrDefault(b => b.Text == Reply);
                if (reply != null) reply.PerformClick();
                else f.Close();
            }
            else if (f.Modal && OnDialog != null && f.GetType().Assembly == typeof(ScriptListForm).Assembly)
                OnDialog(f);
            else if (f.GetType().Name == "DialogForm" && f != clicking)
            {
                // The click is posted, so that a window it opens is answered by the next tick.
                string path = paths.Count == 0 ? null : paths.Dequeue();
                if (path != null) f.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                Button button = f.Controls.OfType<Button>().First(b => path == null ? b.Text == "Cancel" : b.Text == "Open" || b.Text == "Save");
                clicking = f;
                f.BeginInvoke((Action)(() => { button.PerformClick(); clicking = null; }));
            }
        }
    }

    public static T Field<T>(object form, string name) =>
        (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(form);

    /// <summary>A main window with the test map open, as File > Open leaves it.</summary>
    public static ScriptListForm Open(string path)
    {
        while (Maps.map.Count > 0) { Maps.map[0].CloseMap(); Maps.map.RemoveAt(0); }
        Messages.Clear();
        // Each test starts the program anew, with no commands or values in memory.
        ScriptDatabaseInfo.Entries.Clear();
        ScriptDatabase.Strings.Clear(); ScriptDatabase.Types.Clear(); ScriptDatabase.Identities.Clear(); ScriptDatabase.Values.Clear();
        // The program reads and writes db.txt beside the running exe, which is the test host here.
        string db = System.IO.Path.Combine(Application.StartupPath, "db.txt");
        if (!System.IO.File.Exists(db))
            System.IO.File.Copy(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "db.txt"), db);
        var form = new ScriptListForm();
        form.Show();
        Click(Field<ToolStripMenuItem>(form, "openToolStripMenuItem"), path);
        return form;
    }

    public static string[] Rows(ScriptListForm form) =>
        Field<ListBox>(form, "listScriptNames").Items.Cast<object>().Select(o => o.ToString()).ToArray();
}
