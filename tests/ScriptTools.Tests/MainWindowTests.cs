/*
 * Tests the main window. Opening a built map lists its scripts as "name - type" and reads its
 * globals. Closing empties both the list and Maps.map. About shows the assembly name and version.
 * A map built with matg in place of scnr, or one whose second script entry holds an out-of-range
 * type, is refused with an empty list and an empty Maps.map.
 */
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
        // Joins the text of every control on the dialog in the order they were added (product,
        // version, button), then presses the accept button.
        Ui.OnDialog = f => { shown = string.Join(" ", f.Controls.Cast<Control>().Select(c => c.Text)); ((IButtonControl)f.AcceptButton).PerformClick(); };
        Ui.Click(Ui.Field<ToolStripMenuItem>(form, "aboutToolStripMenuItem"));
        Ui.OnDialog = null;
        Assert.Equal("ScriptTools Version 1.0.0.0 &OK", shown);
        form.Close();
    }

    [Fact]
    public void OpenRefusesAMapWhoseTagThreeIsNotScnrOrWhoseScriptsDoNotRead()
    {
        string path = TestMap.Build();
        var form = Ui.Open(path);
        var open = Ui.Field<ToolStripMenuItem>(form, "openToolStripMenuItem");
        var close = Ui.Field<ToolStripMenuItem>(form, "closeMapToolStripMenuItem");
        // A script type past the six names fails the reading of the second script entry.
        int type = ScriptOffsetInfo.ScriptsOffset + 40 + 32;
        Ui.Click(close);
        byte[] bytes = File.ReadAllBytes(path);
        bytes[type] = 9;
        File.WriteAllBytes(path, bytes);
        foreach (string refused in new[] { TestMap.Build("matg"), path })
        {
            // A good map is opened first, so each refusal must also clear what was loaded before
            // it.
            Ui.Click(open, TestMap.Build());
            Ui.Click(open, refused);
            Assert.Empty(Ui.Rows(form));
            Assert.Empty(Maps.map);
            Ui.Click(close);
        }
        // Each refusal gives exactly one message, in the order of the two bad maps.
        Assert.Equal(new[] { "Invalid map!", "Error! No scripts!" }, Ui.Messages);
        form.Close();
    }
}
