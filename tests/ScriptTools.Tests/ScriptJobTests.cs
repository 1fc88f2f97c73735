using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using HaloMap;
using ScriptTools;
using Xunit;

public class ScriptJobTests
{
    static T Item<T>(object form, string name) => Ui.Field<T>(form, name);

    static string Select(ScriptListForm form, int row, string menu)
    {
        // The row is selected first, because the menu acts on the selected script. The text of the
        // newest editor is returned.
        Item<ListBox>(form, "listScriptNames").SelectedIndex = row;
        Ui.Click(Item<ToolStripMenuItem>(form, menu));
        var editor = Application.OpenForms.OfType<ScriptEditorForm>().Last();
        return Item<TextBox>(editor, "textBox1").Text;
    }

    static string Decompile(ScriptListForm form, int row)
    {
        string text = Select(form, row, "plaintextToolStripMenuItem");
        // The editor is closed so that the next lookup of the last open editor finds a new one.
        Application.OpenForms.OfType<ScriptEditorForm>().Last().Close();
        return text;
    }

    internal static void Compile(ScriptListForm form, int row, string text)
    {
        Select(form, row, "plaintextToolStripMenuItem1");
        var editor = Application.OpenForms.OfType<ScriptEditorForm>().Last();
        // The whole text is replaced before compiling, so a refused compile leaves only its
        // messages behind.
        Item<TextBox>(editor, "textBox1").Text = text;
        Ui.Click(Item<ToolStripMenuItem>(editor, "compileToolStripMenuItem"));
        editor.Close();
    }

    internal static string DecompileAll(ScriptListForm form)
    {
        string path = TestMap.NewFile(".txt");
        Ui.Click(Item<ToolStripMenuItem>(form, "decompileAllToolStripMenuItem"), path);
        return File.ReadAllText(path);
    }

    static string Main(string body) => "(script startup main \r\n  (begin \r\n   " + body + "\r\n  )\r\n)";

    [Fact]
    public void DecompilePlaintextShowsTheScriptAndSavesItsSignatures()
    {
        string dbPath = Path.Combine(Application.StartupPath, "db.txt");
        File.WriteAllText(dbPath, "100\tvoid\tobject_destroy\t\tobject_list\n101\tvoid\tunit_seat\t\tvehicle_seat\n" +
            "300\tscript_object\tpick\t\tshort\n300\tscript_vehicle\tpick\t\tshort\n" + new string('x', 400) + "\n");
        var form = Ui.Open(TestMap.Build());
        Assert.Equal(Main("(print \"hello\") \r\n   (sleep g_count)"), Decompile(form, 0));
        string db = File.ReadAllText(dbPath);
        Assert.Contains("22\tvoid\tsleep\t\tshort", db);
        Assert.Contains("55\tvoid\tprint\t\tstring", db);
        Assert.Contains("100\tvoid\tobject_destroy\t\tobject_list", db);
        // Overloads sort by return type, script_object after every type but object_list.
        Assert.Matches("300\tscript_vehicle\tpick\t\tshort\r?\n300\tscript_object\tpick", db);
        Assert.DoesNotContain("xxx", db);
        Assert.True(File.Exists(Path.Combine(Application.StartupPath, "log.txt")));

        // An object name compiles to its index in the object-name block (count at scnr+72), and a
        // movement constant to its own value.
        Compile(form, 0, Main("(object_destroy door) \r\n   (sleep ai_movement_patrol) \r\n   (unit_seat seat_c) \r\n   (unit_seat seat_a) \r\n   (unit_seat seat_b)"));
        // Nodes are 20 bytes, with the value at byte 16. Node ChunkNumber + 4 is expected to hold
        // door's index 1, and the node three after it the movement constant 0x8330.
        int value = ScriptOffsetInfo.ScriptSyntaxDataStart + (ScriptListForm.scripts[0].ChunkNumber + 4) * 20 + 16;
        Maps.map[0].BR.BaseStream.Position = value;
        Assert.Equal(1, Maps.map[0].BR.ReadInt16());
        Maps.map[0].BR.BaseStream.Position = value + 3 * 20;
        Assert.Equal(0x8330, Maps.map[0].BR.ReadUInt16());
        // Values of types without a name go to log.txt, names of a type in descending order.
        Decompile(form, 0);
        string log = File.ReadAllText(Path.Combine(Application.StartupPath, "log.txt"));
        Assert.Matches("^12\tseat_c\t12\t0 0 0 0 \r?\n12\tseat_b\t.*\r?\n12\tseat_a\t", log);
        form.Close();
    }

    [Fact]
    public void CompilePlaintextGrowsAndShrinksAScriptAndMovesTheTreesAfterIt()
    {
        string path = TestMap.Build();
        var form = Ui.Open(path);
        string helper = Decompile(form, 1), global = ScriptEditorForm.DecompileGlobal(ScriptListForm.globals[0]);
        Compile(form, 0, Decompile(form, 0));
        Assert.Equal(File.ReadAllBytes(path).Length, new FileInfo(path).Length);
        string longer = Main("(print \"hello\") \r\n   (print \"new text\") \r\n   (helper) \r\n   (print \"new text\") \r\n   (sleep g_count) \r\n   (helper)");
        Compile(form, 0, longer);
        Assert.Equal("Script Compiled!", Ui.Messages.Last());
        Assert.Equal(Regex.Replace(longer, @"\s+", " "), Regex.Replace(Decompile(form, 0), @"\s+", " "));
        Assert.Equal(helper, Decompile(form, 1));
        Assert.Equal(global, ScriptEditorForm.DecompileGlobal(ScriptListForm.globals[0]));

        string shorter = Main("(sleep 4)");
        // The shrink is checked after a reopen, so the smaller tree must have reached the file.
        Compile(form, 0, shorter);
        Ui.Click(Item<ToolStripMenuItem>(form, "closeMapToolStripMenuItem"));
        form = Ui.Open(path);
        Assert.Equal(shorter, Decompile(form, 0));
        Assert.Equal(helper, Decompile(form, 1));
        int[] size = ScriptEditorForm.getsize(0);
        // Helper's first node equals main's last node plus one plus size[2] / 20. For example, if
        // main ends at node 9 and size[2] is 60, helper starts at node 13.
        Assert.Equal(ScriptListForm.scripts[1].ChunkNumber, size[1] + 1 + size[2] / 20);
        form.Close();
    }

    [Fact]
    public void CompilePlaintextRefusesBadTextAndWritesNothing()
    {
        // db.txt knows effect_new and ai_place, so those two compiles fail on their arguments
        // rather than as unknown commands.
        File.WriteAllText(Path.Combine(Application.StartupPath, "db.txt"), "33\tvoid\teffect_new\t\teffe\n140\tvoid\tai_place\t\tai\n");
        string path = TestMap.Build();
        var form = Ui.Open(path);
        string before = DecompileAll(form);
        Compile(form, 0, "(global short g_count 6)");
        Compile(form, 0, Main("(frobnicate 1)"));
        Compile(form, 0, "(macro startup main (begin (sleep 1)))");
        // A squad or tag of no such name, or a script whose type no overload takes.
        Compile(form, 0, Main("(ai_place nobody)"));
        Compile(form, 0, Main("(effect_new objects\\chief)"));
        Compile(form, 0, Main("(sleep (helper))"));
        Assert.Equal(new[] { "Don't compile globals here!", "Unknown Script:\nfrobnicate", "Error!  Invalid header!",
            "Invalid Parameters\nnobody\nai_place", "Invalid Parameters\nobjects\\chief\neffect_new", "Invalid Parameters\nsleep" }, Ui.Messages.ToArray());
        Assert.Equal(before, DecompileAll(form));
        form.Close();
    }

    [Fact]
    public void DecompileAllThenCompileAllGivesBackTheSameMap()
    {
        string path = TestMap.Build();
        byte[] original = File.ReadAllBytes(path);
        var form = Ui.Open(path);
        string all = DecompileAll(form);
        string nl = Environment.NewLine;
        // The first global and main are each followed by Environment.NewLine, "\r\n" and
        // Environment.NewLine again.
        Assert.Equal("(global short g_count 5)" + nl + "\r\n" + nl + Main("(print \"hello\") \r\n   (sleep g_count)") + nl + "\r\n", all.Substring(0, all.IndexOf("(script static")));
        string file = TestMap.NewFile(".txt");
        File.WriteAllText(file, all);
        Ui.Click(Item<ToolStripMenuItem>(form, "compileAllToolStripMenuItem"), file);
        Ui.Click(Item<ToolStripMenuItem>(form, "closeMapToolStripMenuItem"));
        Assert.Equal(original, File.ReadAllBytes(path));

        // Three Compile All runs that each fail: one script too many, one global too many, and a
        // missing parenthesis. Afterwards nothing in the map has changed, not even main's name.
        File.WriteAllText(file, all + "(script startup extra (begin (sleep 1)))");
        form = Ui.Open(path);
        Ui.Click(Item<ToolStripMenuItem>(form, "compileAllToolStripMenuItem"), file);
        File.WriteAllText(file, "(global short g_count 5)\r\n(script static helper (begin (sleep 30)))\r\n(global short g_extra 1)");
        Ui.Click(Item<ToolStripMenuItem>(form, "compileAllToolStripMenuItem"), file);
        File.WriteAllText(file, all.Replace("(sleep g_count)", "(sleep g_count"));
        Ui.Click(Item<ToolStripMenuItem>(form, "compileAllToolStripMenuItem"), file);
        Assert.Equal(new[] { "Add more script chunks!", "Add more global chunks!", "Error!  Unmatched parenthesis!" }, Ui.Messages);
        Assert.Equal("main", ScriptListForm.scripts[0].Name);
        Assert.Equal(all, DecompileAll(form));
        Ui.Click(Item<ToolStripMenuItem>(form, "closeMapToolStripMenuItem"));
        Assert.Equal(original, File.ReadAllBytes(path));
    }

    [Fact]
    public void GlobalsGridWritesNamesTypesAndValues()
    {
        string path = TestMap.Build(globals: 2);
        var form = Ui.Open(path);
        string main = ScriptEditorForm.Decompile(ScriptListForm.scripts[0]);
        Ui.Click(Item<ToolStripMenuItem>(form, "globalsToolStripMenuItem"));
        var editor = Application.OpenForms.OfType<ScriptGlobalEditorForm>().Last();
        var grid = Item<DataGridView>(editor, "globalGrid");
        Assert.Equal(new object[] { "g_count", "short", "5" }, grid.Rows[0].Cells.Cast<DataGridViewCell>().Select(c => c.Value));
        // Sorted by name, g_count stands in the second row.
        grid.Sort(grid.Columns[0], System.ComponentModel.ListSortDirection.Ascending);
        var edit = typeof(ScriptGlobalEditorForm).GetMethod("globalGrid_CellEndEdit", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        // Writes a cell, then calls the end-edit handler by reflection, standing in for the user
        // finishing an edit.
        Action<int, int, string> set = (row, column, value) => { grid.Rows[row].Cells[column].Value = value; Ui.Run(() => edit.Invoke(editor, new object[] { grid, new DataGridViewCellEventArgs(column, row) })); };
        set(1, 2, "12");
        set(1, 2, "twelve");
        set(1, 0, null);
        set(1, 0, "g_total");
        set(1, 1, "int");
        // A value may not take the nodes of main's tree, which starts three after g_a's.
        set(0, 2, "(begin (sleep 1) (sleep 2))");
        // Only two of the edits give a message, in this order.
        Assert.Equal(new[] { "Invalid Global value!", "Not enough free chunks!" }, Ui.Messages);
        editor.Close();
        Ui.Click(Item<ToolStripMenuItem>(form, "closeMapToolStripMenuItem"));
        form = Ui.Open(path);
        // After reopening, the edits made on the second sorted row are in the map's first global,
        // while g_a and main are untouched.
        Assert.Equal("g_total", ScriptListForm.globals[0].Name);
        Assert.Equal("(global int g_total 12)", ScriptEditorForm.DecompileGlobal(ScriptListForm.globals[0]));
        Assert.Equal("(global bool g_a True)", ScriptEditorForm.DecompileGlobal(ScriptListForm.globals[1]));
        Assert.Equal(main, ScriptEditorForm.Decompile(ScriptListForm.scripts[0]));
        form.Close();
    }

    [Fact]
    public void TypeSortAndCompileAfterASortWriteEachScriptsOwnEntry()
    {
        string path = TestMap.Build(shuffled: true);
        var form = Ui.Open(path);
        var open = Item<ToolStripMenuItem>(form, "openToolStripMenuItem");
        // Each Sort, then a Type on a row that is not the script's entry; File > Open shows the map.
        var steps = new[]
        {
            ("orderToolStripMenuItem", "intro - startup,later - dormant,boss - stub", 0, "staticToolStripMenuItem", "later - dormant,boss - stub,intro - static"),
            ("reverseToolStripMenuItem", "boss - stub,later - dormant,intro - static", 0, "staticToolStripMenuItem", "later - dormant,boss - static,intro - static"),
            ("alphabeticalToolStripMenuItem", "boss - static,intro - static,later - dormant", 2, "staticToolStripMenuItem", "later - static,boss - static,intro - static"),
            ("reverseAlphaToolStripMenuItem", "later - static,intro - static,boss - static", 1, "dormantToolStripMenuItem", "later - static,boss - static,intro - dormant"),
        };
        // Each step sorts, checks the sorted rows, retypes one row and reopens. The saved rows
        // show that only the script on that row got the new type.
        foreach (var (sort, sorted, row, type, saved) in steps)
        {
            Ui.Click(Item<ToolStripMenuItem>(form, sort));
            Assert.Equal(sorted, string.Join(",", Ui.Rows(form)));
            Item<ListBox>(form, "listScriptNames").SelectedIndex = row;
            Ui.Click(Item<ToolStripMenuItem>(form, type));
            Ui.Click(open, path);
            Assert.Equal(saved, string.Join(",", Ui.Rows(form)));
        }

        Func<string[]> all = () => Enumerable.Range(0, 3).Select(row => Regex.Replace(Decompile(form, row), @"\s+", " ")).ToArray();
        string[] before = all();
        string grown = before[2].Replace("(sleep g_count)", "(sleep g_count) (print \"one\") (print \"two\")");
        // Alphabetically intro is row 1, while after a reopen it is row 2, so the compile must
        // land on intro's own entry.
        Ui.Click(Item<ToolStripMenuItem>(form, "alphabeticalToolStripMenuItem"));
        Compile(form, 1, grown);
        Ui.Click(open, path);
        Assert.Equal(new[] { before[0], before[1], grown }, all());

        Ui.Click(Item<ToolStripMenuItem>(form, "alphabeticalToolStripMenuItem"));
        // Alphabetically row 2 is later, which reopens at row 0. boss and the grown intro must
        // stay as they were.
        Compile(form, 2, "(script dormant later (begin (intro) (print \"bye\")))");
        Ui.Click(open, path);
        Assert.Equal("(script dormant later \r\n  (begin \r\n   (intro) \r\n   (print \"bye\")\r\n  )\r\n)", Decompile(form, 0));
        Assert.Equal(new[] { before[1], grown }, all().Skip(1));
        form.Close();
    }
}
