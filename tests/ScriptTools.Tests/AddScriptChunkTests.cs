using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using HaloMap;
using ScriptTools;
using Xunit;

public class AddScriptChunkTests
{
    static string[] Everything(ScriptListForm form)
    {
        var values = new[] { 27, 22, 26, 24, 23 }.Zip(new[] { "nav_b", "patrol", "bsp", "start", "attack" }, (type, name) =>
        {
            var node = new ScriptExpression();
            return ScriptEditorForm.getvalue(ref node, type, name) + " " + node.Int;
        });
        return Ui.Rows(form).Concat(ScriptListForm.scripts.Select(ScriptEditorForm.Decompile))
            .Concat(ScriptListForm.globals.Select(ScriptEditorForm.DecompileGlobal))
            .Concat(Maps.map[0].Strings.Name).Concat(Maps.map[0].FileNames.Name).Concat(values).ToArray();
    }

    [Fact]
    public void AddScriptChunkAddsABlankScriptThatCompilesBack()
    {
        string path = TestMap.Build();
        var form = Ui.Open(path);
        Ui.Click(Ui.Field<ToolStripMenuItem>(form, "orderToolStripMenuItem"));
        // The snapshot is taken after the order sort. Later snapshots drop every string that
        // contains "blank", so the new script must be the only difference.
        string[] before = Everything(form);
        Ui.Click(Ui.Field<ToolStripMenuItem>(form, "addScriptChunkToolStripMenuItem"));
        Assert.Equal("blank - startup", Ui.Rows(form).Last());
        Assert.Equal(before, Everything(form).Where(s => !s.Contains("blank")));

        var list = Ui.Field<ListBox>(form, "listScriptNames");
        // Row 2 is the new script, after main and helper.
        list.SelectedIndex = 2;
        Ui.Run(() => typeof(Control).GetMethod("OnDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(list, new object[] { EventArgs.Empty }));
        var editor = Application.OpenForms.OfType<ScriptEditorForm>().Last();
        string text = Ui.Field<TextBox>(editor, "textBox1").Text;
        editor.Close();
        // Drops whitespace before each closing parenthesis and turns every other run of whitespace
        // into one space, so only the tokens are compared.
        Assert.Equal("(script startup blank (begin void))", Regex.Replace(Regex.Replace(text, @"\s+\)", ")"), @"\s+", " "));
        ScriptJobTests.Compile(form, 2, text);
        Assert.Equal("Script Compiled!", Ui.Messages.Last());
        // Reopening the file re-reads every value from disk, so the comparison covers what was
        // written and not what was held in memory.
        Ui.Click(Ui.Field<ToolStripMenuItem>(form, "openToolStripMenuItem"), path);
        Assert.Equal(before, Everything(form).Where(s => !s.Contains("blank")));

        string all = TestMap.NewFile(".txt");
        File.WriteAllText(all, ScriptJobTests.DecompileAll(form));
        Ui.Click(Ui.Field<ToolStripMenuItem>(form, "compileAllToolStripMenuItem"), all);
        Assert.DoesNotContain("Add more script chunks!", Ui.Messages);
        // The compiled scripts keep their entries: helper's type is written to helper's own.
        list.SelectedIndex = 1;
        Ui.Click(Ui.Field<ToolStripMenuItem>(form, "staticToolStripMenuItem"));

        Ui.Click(Ui.Field<ToolStripMenuItem>(form, "closeMapToolStripMenuItem"));
        form = Ui.Open(path);
        Assert.Equal(text, ScriptEditorForm.Decompile(ScriptListForm.scripts[2]));
        Assert.Equal(before, Everything(form).Where(s => !s.Contains("blank")));
        var header = Maps.map[0].MapHeader;
        Assert.Equal(new FileInfo(path).Length, header.fileSize);
        Assert.Equal(header.fileSize - header.indexOffset - header.metaStart, header.metaSize);
        Assert.Equal(0, header.metaSize % 512);
        form.Close();

        // A map without globals takes the new script after its last script's tree.
        form = Ui.Open(TestMap.Build(globals: 0));
        Ui.Click(Ui.Field<ToolStripMenuItem>(form, "addScriptChunkToolStripMenuItem"));
        Assert.Equal("blank - startup", Ui.Rows(form).Last());
        Assert.Equal(30, ScriptListForm.scripts[2].ChunkNumber);
        form.Close();
    }
}
