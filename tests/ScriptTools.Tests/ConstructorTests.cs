using System;
using System.Linq;
using System.Windows.Forms;
using ScriptTools;
using Xunit;

public class ConstructorTests
{
    static Constructor Open(ScriptListForm form, int row, string menu)
    {
        Ui.Field<ListBox>(form, "listScriptNames").SelectedIndex = row;
        Ui.Click(Ui.Field<ToolStripMenuItem>(form, menu));
        return Application.OpenForms.OfType<Constructor>().Last();
    }

    static string[] Rows(Constructor c) =>
        Ui.Field<Panel>(c, "scriptPanel").Controls.Cast<Control>().Where(x => x is ConstructBox || x is Label)
            .OrderBy(x => x.Top).ThenBy(x => x.Left).Select(x => x.Top / 25 + ":" + x.Left / 30 + ":" + x.Text).ToArray();

    [Fact]
    public void DecompileIntoBoxes()
    {
        var form = Ui.Open(TestMap.Build());
        var c = Open(form, 0, "constructorToolStripMenuItem");
        Console.WriteLine(Ui.Field<ComboBox>(c, "scriptType").Text + " " + Ui.Field<TextBox>(c, "scriptName").Text);
        Console.WriteLine(string.Join("\n", Rows(c)));
        Console.WriteLine(string.Join("|", Ui.Field<TreeView>(c, "scriptTree").Nodes.Cast<TreeNode>().Select(n => n.Name + "=" + n.Text)));
        string before = ScriptEditorForm.Decompile(ScriptListForm.scripts[0]);
        Ui.Click(Ui.Field<ToolStripMenuItem>(c, "compileToolStripMenuItem"));
        Console.WriteLine(string.Join("|", Ui.Messages));
        Assert.Equal(before, ScriptEditorForm.Decompile(ScriptListForm.scripts[0]));
    }
}
