using System.IO;
using System.Linq;
using System.Windows.Forms;
using HaloMap;
using ScriptTools;
using Xunit;

public class MainWindowTests
{
    [Fact]
    public void OpenListsScriptsAndCloseEmptiesTheList()
    {
        var form = Ui.Open(TestMap.Build());
        Assert.Equal(new[] { "main - startup", "helper - static" }, Ui.Rows(form));
        Assert.Equal("g_count", ScriptListForm.globals[0].Name);
        Ui.Click(Ui.Field<ToolStripMenuItem>(form, "closeMapToolStripMenuItem"));
        Assert.Empty(Ui.Rows(form));
        Assert.Empty(Maps.map);
        form.Close();
    }

    [Fact]
    public void AboutShowsTheProgramsNameAndVersion()
    {
        var form = Ui.Open(TestMap.Build());
        string shown = null;
        Ui.OnDialog = f => { shown = string.Join(" ", f.Controls.Cast<Control>().Select(c => c.Text)); ((IButtonControl)f.AcceptButton).PerformClick(); };
        Ui.Click(Ui.Field<ToolStripMenuItem>(form, "aboutToolStripMenuItem"));
        Ui.OnDialog = null;
        Assert.Equal("ScriptTools Version 1.0.0.0 &OK", shown);
        form.Close();
    }

    [Fact]
    public void OpenRefusesAMapWhoseTagThreeIsNotScnr()
    {
        var form = Ui.Open(TestMap.Build("matg"));
        Assert.Equal(new[] { "Invalid map!" }, Ui.Messages);
        Assert.Empty(Ui.Rows(form));
        form.Close();
    }
}
