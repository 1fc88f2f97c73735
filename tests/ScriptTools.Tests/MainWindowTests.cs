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
    public void OpenRefusesAMapWhoseTagThreeIsNotScnr()
    {
        var form = Ui.Open(TestMap.Build("matg"));
        Assert.Equal(new[] { "Invalid map!" }, Ui.Messages);
        Assert.Empty(Ui.Rows(form));
        form.Close();
    }
}
