/*
 * Tests the Constructor form, which lays a script out as ConstructBox and Label controls inside
 * scriptPanel. Each layout is read back as "row:column:text" tokens. The map's raw syntax nodes
 * are compared before and after Compile, to prove that a round trip writes identical bytes. Other
 * tests cover the command tree's sorts, building a script by drag and drop (including type checks
 * and a number that fails to parse), and the value lists a box offers for each value type.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using ScriptTools;
using Xunit;

public class ConstructorTests
{
    /// <summary>
    /// Sets the list selection before the menu click, because the constructor opens on the selected
    /// row. The newest open Constructor is returned.
    /// </summary>
    static Constructor Open(ScriptListForm form, int row, string menu)
    {
        Ui.Field<ListBox>(form, "listScriptNames").SelectedIndex = row;
        Ui.Click(Ui.Field<ToolStripMenuItem>(form, menu));
        return Application.OpenForms.OfType<Constructor>().Last();
    }

    /// <summary>
    /// Keeps only boxes and labels, ordered top to bottom and then left to right. Box indexes
    /// follow this order.
    /// </summary>
    static Control[] Controls(Constructor c) =>
        Ui.Field<Panel>(c, "scriptPanel").Controls.Cast<Control>().Where(x => x is ConstructBox || x is Label).OrderBy(x => x.Top).ThenBy(x => x.Left).ToArray();

    /// <summary>
    /// Each control becomes row:column:text, with rows 25 pixels and columns 30 pixels wide. For
    /// example, "3:5:print - void" is a box with Top from 75 to 99 and Left from 150 to 179.
    /// </summary>
    static string Rows(Constructor c) =>
        string.Join(" ", Controls(c).Select(x => x.Top / 25 + ":" + x.Left / 30 + ":" + x.Text));

    /// <summary>The syntax nodes of a script's tree, as they stand in the map.</summary>
    static byte[] Tree(int script)
    {
        // size[0] and size[1] are the script's first and last node numbers, and nodes are 20 bytes
        // each. For example, nodes 4 to 9 are read as 6 * 20 = 120 bytes starting at
        // ScriptSyntaxDataStart + 80.
        int[] size = ScriptEditorForm.getsize(script);
        var reader = HaloMap.Maps.map[0].BR;
        reader.BaseStream.Position = ScriptOffsetInfo.ScriptSyntaxDataStart + size[0] * 20;
        return reader.ReadBytes((size[1] - size[0] + 1) * 20);
    }

    static ConstructBox Box(Constructor c, int index) => Controls(c).OfType<ConstructBox>().ElementAt(index);

    static void Drop(ConstructBox box, string identity) =>
        Ui.Run(() => box.constructBox_DragDrop(box, new DragEventArgs(new DataObject(new TreeNode { Name = identity }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy)));

    static string[] Choices(ConstructBox box, int type)
    {
        // Fills the box's dropdown for the given type; the items are returned as their display
        // text.
        box.loadValues(type);
        return box.Items.Cast<object>().Select(o => o.ToString()).ToArray();
    }

    [Fact]
    public void DecompileIntoBoxesAndCompileBackUnchanged()
    {
        var form = Ui.Open(TestMap.Build());
        ScriptEditorForm.Decompile(ScriptListForm.scripts[0]);
        var c = Open(form, 0, "constructorToolStripMenuItem");
        Assert.Equal("startup main", Ui.Field<ComboBox>(c, "scriptType").Text + " " + Ui.Field<TextBox>(c, "scriptName").Text);
        // One node per row, with each nesting level one column further right. A command box shows
        // its return type, and its argument sits on the next row.
        Assert.Equal("1:1:(script 2:2:( 2:3:begin - void 3:4:( 3:5:print - void 4:6:hello 5:4:) 6:4:( 6:5:sleep - void 7:6:g_count 8:4:) 9:2:) 10:1:)", Rows(c));
        byte[] before = Tree(0);
        Ui.Click(Ui.Field<ToolStripMenuItem>(c, "compileToolStripMenuItem"));
        Assert.Equal("Compile successful!", Ui.Messages.Last());
        Assert.Equal(before, Tree(0));
        c.Close();

        // A static script call stands in a box of its own, and its sibling stays its sibling.
        int[] size = ScriptEditorForm.getsize(0);
        // comp compiles the text into nodes numbered from the script's first node. writeScript
        // replaces the old tree using the three values getsize returned.
        var info = ScriptEditorForm.comp("(script startup main (begin (print \"hello\") (helper) (sleep g_count)))", size[0]);
        ScriptEditorForm.writeScript(0, size[0], size[1], size[2], info);
        before = Tree(0);
        c = Open(form, 0, "constructorToolStripMenuItem");
        // helper takes no arguments, so it is a single box at column 5 with no parentheses of its
        // own, and the sleep call after it still opens a new row at column 4.
        Assert.Contains("5:4:) 6:5:helper 7:4:( 7:5:sleep - void", Rows(c));
        Ui.Click(Ui.Field<ToolStripMenuItem>(c, "compileToolStripMenuItem"));
        Assert.Equal(before, Tree(0));
        c.Close();

        // So does a call whose last argument is a static script call.
        info = ScriptEditorForm.comp("(script startup main (begin (begin (print \"hello\") (helper)) (sleep g_count)))", size[0]);
        ScriptEditorForm.writeScript(0, size[0], size[1], size[2], info);
        before = Tree(0);
        c = Open(form, 0, "constructorToolStripMenuItem");
        Ui.Click(Ui.Field<ToolStripMenuItem>(c, "compileToolStripMenuItem"));
        Assert.Equal(before, Tree(0));
        c.Close();
        form.Close();
    }

    [Fact]
    public void CommandTreeListsAndSortsTheDatabase()
    {
        var form = Ui.Open(TestMap.Build());
        ScriptEditorForm.Decompile(ScriptListForm.scripts[0]);
        var c = Open(form, 0, "constructorToolStripMenuItem4");
        var tree = Ui.Field<TreeView>(c, "scriptTree");
        // Lists top-level node texts, each followed by its children's texts in brackets when it
        // has any, so a grouping shows as "void[sleep,print,...]".
        Func<string> nodes = () => string.Join(",", tree.Nodes.Cast<TreeNode>().Select(n => n.Text + (n.Nodes.Count > 0 ? "[" + string.Join(",", n.Nodes.Cast<TreeNode>().Select(m => m.Text)) + "]" : "")));
        // Unsorted, the STATIC, GLOBAL and VALUE groups come first, then the commands in database
        // order.
        Assert.StartsWith("(STATIC),(GLOBAL),(VALUE),begin,begin_random,sleep,print", nodes());
        Ui.Click(Ui.Field<ToolStripMenuItem>(c, "alphabeticalToolStripMenuItem"));
        // The alphabetical sort keeps the three groups first and puts print before sleep.
        Assert.Matches(@"^\(.*\(.*\(.*,begin,begin_random,.*print,sleep", nodes());
        Ui.Click(Ui.Field<ToolStripMenuItem>(c, "returnTypeToolStripMenuItem"));
        Assert.Contains("void[sleep,print", nodes());
        c.Close();
        form.Close();
    }

    [Fact]
    public void DragDropBuildsAScriptThatCompilesIntoTheMap()
    {
        System.IO.File.WriteAllText(System.IO.Path.Combine(Application.StartupPath, "db.txt"), "");
        var form = Ui.Open(TestMap.Build());
        ScriptEditorForm.Decompile(ScriptListForm.scripts[0]);
        var c = Open(form, 1, "constructorToolStripMenuItem4");
        Ui.Field<TextBox>(c, "scriptName").Text = "helper";
        Ui.Field<ComboBox>(c, "scriptType").SelectedIndex = 3;
        // helper's text is kept to prove that the failed compile leaves the script in the map
        // unchanged.
        string helper = ScriptEditorForm.Decompile(ScriptListForm.scripts[1]);

        // Dropping begin on the first box gives a begin call with one void placeholder. A second
        // begin drop on that box adds a second placeholder.
        Drop(Box(c, 0), "0");
        Assert.Equal("1:1:(script 2:2:( 2:3:begin - void 3:4:<void> 4:2:) 5:1:)", Rows(c));
        Drop(Box(c, 0), "0");
        Assert.Equal("1:1:(script 2:2:( 2:3:begin - void 3:4:<void> 4:4:<void> 5:2:) 6:1:)", Rows(c));
        Drop(Box(c, 1), "55");
        Assert.Equal("1:1:(script 2:2:( 2:3:begin - void 3:4:( 3:5:print - void 4:6:<string> 5:4:) 6:4:<void> 7:2:) 8:1:)", Rows(c));
        // Boxes are now begin (0), print (1), its string (2) and the remaining void placeholder
        // (3), so this drop fills the placeholder.
        Drop(Box(c, 3), "55");
        Assert.Contains("6:4:( 6:5:print - void 7:6:<string> 8:4:) 9:2:) 10:1:)", Rows(c));
        // Identity -1 turns the second print into a single box with no text.
        Drop(Box(c, 3), "-1");
        Assert.Equal("1:1:(script 2:2:( 2:3:begin - void 3:4:( 3:5:print - void 4:6:<string> 5:4:) 6:4: 7:2:) 8:1:)", Rows(c));
        Drop(Box(c, 3), "22");
        // sleep, the last command in the database, dropped again; print refused for a short.
        string rows = Rows(c);
        Drop(Box(c, 3), "22");
        Assert.Equal(rows, Rows(c));
        Ui.Reply = "No";
        Drop(Box(c, 4), "55");
        Ui.Reply = null;
        Drop(Box(c, 4), "-1");
        Assert.Equal("Return type does not match value.\nProceed anyway?", Ui.Messages.Last());
        // Neither drop on sleep's short argument (box 4) changes the rows, and the last message is
        // the type-mismatch prompt.
        Assert.Equal(rows, Rows(c));
        // Box 2 is print's string and box 4 is sleep's short. "seven" cannot be parsed as a
        // number, so the compile reports two messages and writes nothing.
        Box(c, 2).Text = "bye";
        Box(c, 4).Text = "seven";
        Ui.Click(Ui.Field<ToolStripMenuItem>(c, "compileToolStripMenuItem"));
        Assert.Equal(new[] { "Invalid entry: seven\nUnable to parse number", "Compile failed!" }, Ui.Messages.Skip(Ui.Messages.Count - 2));
        Assert.Equal(helper, ScriptEditorForm.Decompile(ScriptListForm.scripts[1]));
        Box(c, 4).Text = "7";
        Ui.Click(Ui.Field<ToolStripMenuItem>(c, "compileToolStripMenuItem"));
        // With 7 the compile succeeds, and the map holds the built script as static helper.
        Assert.Equal("Compile successful!", Ui.Messages.Last());
        Assert.Equal("(script static helper \r\n  (begin \r\n   (print \"bye\") \r\n   (sleep 7)\r\n  )\r\n)", ScriptEditorForm.Decompile(ScriptListForm.scripts[1]));

        // A static script call dropped on the command in begin lists the static scripts.
        Drop(Box(c, 1), "-3");
        // helper is the only static script in the map, so it is the only choice.
        Assert.Equal(new[] { "helper" }, Box(c, 1).Items.Cast<object>().Select(o => o.ToString()));
        Box(c, 1).SelectedIndex = 0;
        Ui.Click(Ui.Field<ToolStripMenuItem>(c, "compileToolStripMenuItem"));
        // The call replaces print and its argument, leaving (helper) followed by (sleep 7).
        Assert.Equal("(script static helper (begin (helper) (sleep 7) ) )", System.Text.RegularExpressions.Regex.Replace(ScriptEditorForm.Decompile(ScriptListForm.scripts[1]), @"\s+", " "));
        c.Close();
        form.Close();
    }

    [Fact]
    public void DropDownsListTheMapsValuesAndManualCastRetypes()
    {
        var form = Ui.Open(TestMap.Build());
        // After a Sort, a script's choice still carries the number of its entry in the map.
        Ui.Click(Ui.Field<ToolStripMenuItem>(form, "reverseToolStripMenuItem"));
        var c = Open(form, 0, "constructorToolStripMenuItem4");
        var box = Box(c, 0);
        // valueType 7 is short, as the manual cast at the end of this test shows, so the global
        // list holds only the short global g_count.
        box.valueType = 7;
        Assert.Equal(new[] { "g_count" }, Choices(box, -2));
        box.valueType = 4;
        Assert.Equal(new[] { "helper" }, Choices(box, -3));
        Assert.Equal(1, BitConverter.ToInt32(((dropdownValue)box.Items[0]).hex, 0));
        Assert.Equal(new[] { "volume_a" }, Choices(box, 13));
        Assert.Equal(new[] { "flag_a", "flag_b" }, Choices(box, 14));
        Assert.Equal(new[] { "doors" }, Choices(box, 18));
        Assert.Contains("marines", Choices(box, 19));
        Assert.Equal(new[] { "guard", "patrol" }, Choices(box, 22));
        Assert.Equal(new[] { "attack" }, Choices(box, 23));
        Assert.Equal(new[] { "start" }, Choices(box, 24));
        Assert.Equal(new[] { "nav_a", "nav_b" }, Choices(box, 27));
        Assert.Equal(new[] { "ai_current_actor", "crate", "door" }, Choices(box, 31));
        Assert.Equal(new[] { @"effects\boom" }, Choices(box, 33));
        Assert.Equal(new[] { "title_a" }, Choices(box, 16));
        Assert.Equal(new[] { "helper" }, Choices(box, 10));
        Assert.Equal(1, BitConverter.ToInt32(((dropdownValue)box.Items[0]).hex, 0));
        // Type 11 starts with an empty entry, followed by names that also appear under types 13
        // and 16.
        Assert.Equal(new[] { "", "volume_a", "title_a" }, Choices(box, 11));
        Assert.Equal(new[] { "bsp" }, Choices(box, 26));
        // Type 9 begins with the map's string ids, in map order.
        Assert.Equal(TestMap.Strings, Choices(box, 9).Take(TestMap.Strings.Length));
        var node = new ScriptExpression();
        // getvalue resolves a name into the node's Int: flag_b is index 1 among the flags, and
        // helper is script entry 1.
        Assert.True(ScriptEditorForm.getvalue(ref node, 14, "flag_b"));
        Assert.Equal(1, node.Int);
        Assert.True(ScriptEditorForm.getvalue(ref node, 10, "helper"));
        Assert.Equal(1, node.Int);
        // The first trigger volume and the script at entry 0 are values too.
        node = new ScriptExpression();
        Assert.True(ScriptEditorForm.getvalue(ref node, 13, "volume_a"));
        Assert.True(ScriptEditorForm.getvalue(ref node, 10, "main"));
        Assert.Equal(0, node.Int);

        // The lambda sets ConstructBoxInfo's type list to short and presses its OK button when the
        // right-click dialog opens.
        Ui.OnDialog = f => { ((ConstructBoxInfo)f).cboTypes.Text = "short"; ((ConstructBoxInfo)f).btnOK.PerformClick(); };
        Ui.Run(() => box.ConstructBox_MouseClick(box, new MouseEventArgs(MouseButtons.Right, 1, 0, 0, 0)));
        Ui.OnDialog = null;
        // The box is retyped to short (7), and its items now include ai_combat_status_alert.
        Assert.Equal(7, box.valueType);
        Assert.Contains("ai_combat_status_alert", box.Items.Cast<object>().Select(o => o.ToString()));
        c.Close();
        form.Close();
    }
}
