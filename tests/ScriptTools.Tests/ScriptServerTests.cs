/*
 * Starts a Python HTTP server on a free loopback port to serve the script-server stub folder, and
 * points the CommandsAddress setting at it. It then checks that the commands from that server show
 * up in a Constructor tree, in ScriptDatabaseInfo.Entries and in db.txt. Once the server is killed
 * and db.txt is rewritten, it checks that opening a map takes its entries from db.txt alone.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using ScriptTools;
using Xunit;

public class ScriptServerTests
{
    /// <summary>
    /// Reflection finds the program's Settings.Default by type name in ScriptListForm's assembly; a
    /// value set through its indexer holds for the whole test process.
    /// </summary>
    static ApplicationSettingsBase Settings() =>
        (ApplicationSettingsBase)typeof(ScriptListForm).Assembly.GetType("ScriptTools.Properties.Settings").GetProperty("Default").GetValue(null);

    [Fact]
    public void CommandsComeFromTheServerTheSettingNamesOrElseFromDbTxt()
    {
        // Climbs from the test binary folder until a parent holds stubs/script-server.
        string dir = AppDomain.CurrentDomain.BaseDirectory;
        while (!Directory.Exists(Path.Combine(dir, "stubs", "script-server"))) dir = Path.GetDirectoryName(dir);
        // Port 0 makes the OS choose a free port; the listener is stopped so python can bind that
        // port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        var server = Process.Start(new ProcessStartInfo("python3", "-m http.server " + port + " --bind 127.0.0.1 --directory " + Path.Combine(dir, "stubs", "script-server")) { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true });
        string db = Path.Combine(Application.StartupPath, "db.txt");
        try
        {
            // Waits up to 100 tries, 100 ms apart, for the server to accept a connection.
            for (int i = 0; i < 100; i++)
            {
                try { new TcpClient("127.0.0.1", port).Close(); break; }
                catch (SocketException) { System.Threading.Thread.Sleep(100); }
            }
            // db.txt starts empty, so the later check on its text passes only if the run wrote
            // that line into it.
            File.WriteAllText(db, "");
            Settings()["CommandsAddress"] = "http://127.0.0.1:" + port + "/scripts/commands.php?app";
            var form = Ui.Open(TestMap.Build());
            Ui.Field<ListBox>(form, "listScriptNames").SelectedIndex = 0;
            Ui.Click(Ui.Field<ToolStripMenuItem>(form, "constructorToolStripMenuItem4"));
            // Takes the most recently opened Constructor form.
            var tree = Ui.Field<TreeView>(Application.OpenForms.OfType<Constructor>().Last(), "scriptTree");
            Assert.Contains("volume_test_objects", tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
            form.Close();
            Assert.Contains(ScriptDatabaseInfo.Entries, e => e.Name == "volume_test_objects" && e.Parameters.SequenceEqual(new[] { 13, 31 }));
            Assert.Contains("140\tvoid\tai_place\t\tai", File.ReadAllText(db));
        }
        finally
        {
            server.Kill();
        }
        // With the entries cleared, the server gone and one line in db.txt, the single entry can
        // only come from that file.
        ScriptDatabaseInfo.Entries.Clear();
        File.WriteAllText(db, "77\tvoid\toffline_command\t\tshort\n");
        Ui.Open(TestMap.Build()).Close();
        // The default is restored before the assert, so a failure cannot leave later tests
        // pointing at the dead port.
        Settings()["CommandsAddress"] = Settings().Properties["CommandsAddress"].DefaultValue;
        Assert.Equal("offline_command", ScriptDatabaseInfo.Entries.Single().Name);
    }
}
