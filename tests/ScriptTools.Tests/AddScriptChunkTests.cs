using System.IO;
using System.Linq;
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
        string[] before = Everything(form);
        Ui.Click(Ui.Field<ToolStripMenuItem>(form, "addScriptChunkToolStripMenuItem"));
        Ui.Click(Ui.Field<ToolStripMenuItem>(form, "orderToolStripMenuItem"));
        Assert.Equal("blank - startup", Ui.Rows(form).Last());
        Assert.Equal(before, Everything(form).Where(s => !s.Contains("blank")));

        Ui.Field<ListBox>(form, "listScriptNames").SelectedIndex = 2;
        Ui.Click(Ui.Field<ToolStripMenuItem>(form, "plaintextToolStripMenuItem1"));
        var editor = Application.OpenForms.OfType<ScriptEditorForm>().Last();
        string text = ScriptEditorForm.Decompile(ScriptListForm.scripts[2]);
        Ui.Field<TextBox>(editor, "textBox1").Text = text;
        Ui.Click(Ui.Field<ToolStripMenuItem>(editor, "compileToolStripMenuItem"));
        Assert.Equal("Script Compiled!", Ui.Messages.Last());
        editor.Close();

        string all = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid().ToString("N") + ".txt");
        Ui.Click(Ui.Field<ToolStripMenuItem>(form, "decompileAllToolStripMenuItem"), all);
        Ui.Click(Ui.Field<ToolStripMenuItem>(form, "compileAllToolStripMenuItem"), all);
        Assert.DoesNotContain("Add more script chunks!", Ui.Messages);

        Ui.Click(Ui.Field<ToolStripMenuItem>(form, "closeMapToolStripMenuItem"));
        form = Ui.Open(path);
        Assert.Equal(text, ScriptEditorForm.Decompile(ScriptListForm.scripts[2]));
        Assert.Equal(before, Everything(form).Where(s => !s.Contains("blank")));
        var header = Maps.map[0].MapHeader;
        Assert.Equal(new FileInfo(path).Length, header.fileSize);
        Assert.Equal(header.fileSize - header.indexOffset - header.metaStart, header.metaSize);
        Assert.Equal(0, header.metaSize % 512);
        form.Close();
    }
}
