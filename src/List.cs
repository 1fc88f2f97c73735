/*
 * Loads a map file, confirms that tag index 3 is a "scnr" tag, and reads the scenario's script
 * string table, script headers and global headers into public static arrays whose order matches
 * the rows of listScriptNames. Menu and context-menu handlers then act on the selected row's
 * index: they open editor forms, rewrite a script's type in the map, re-sort the list, export
 * every global and script to one text file, or compile a text file back into the map's syntax node
 * area. The command list is loaded when the form loads, from a web request or a local db.txt.
 * Handlers that write use Maps.map[0], so a map has to be opened first and is expected to be the
 * only entry in Maps.map.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;

using HaloMap;

namespace ScriptTools
{
    public partial class List : Form
    {
        /// <summary>
        /// The map opened through the File menu, or null when none is loaded.
        /// </summary>
        public Map map = null;
        /// <summary>
        /// Index i of this array is the script shown in row i of listScriptNames; sorting reorders
        /// the array and reprints the list so the two stay aligned.
        /// </summary>
        public static Script[] scriptNames;
        public static ScriptGlobal[] globals;
        public static string[] stringTable;

        /// <summary>
        /// Sort mode read by scriptSorter: 0 chunk order, 1 reverse chunk order, 2 by name, 3
        /// reverse by name, matching the four Sort menu items in order.
        /// </summary>
        public static int sortType = 0;

        public List()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Opens a map, validates it, and fills the string table, script and global arrays; every
        /// failed check unloads the map and clears the list before returning.
        /// </summary>
        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DialogResult result = this.openMap.ShowDialog();
            if (result != DialogResult.OK)
            {
                return;
            }
            // Only one map is kept, so the previous map is closed and entry 0 of Maps is dropped
            // before the new one is added.
            if (map != null && map.isOpen)
            {
                //if it is we will close it and remove it from the Map list
                map.CloseMap();
                Maps.Remove(0);
            }
            
            //open the map.
            string FileName = this.openMap.FileName;
            int index = Maps.Add(FileName);
            Maps.map[index].OpenMap(MapTypes.StreamOpen);
            this.map = Maps.map[index];

            this.Text = "Script Tools - " + FileName;
            
            // Find the scenario meta
            TagMeta scenario = new TagMeta();
            // Reads the meta of tag index 3, which must be the scenario tag for the reads below to
            // make sense.
            scenario.ReadMetaFromMap(3, index, false);

            if (scenario.type != "scnr")
            {
                map.CloseMap();
                Maps.Remove(0);
                map = null;
                listScriptNames.Items.Clear();
                MessageBox.Show("Invalid map!");
                return;
            }

            listScriptNames.Items.Clear();
            BinaryReader reader = map.BR;
            // The 32-bit value at scenario offset + 436, minus SecondaryMagic, is taken as the
            // file position of the script string table.
            reader.BaseStream.Position = scenario.offset + 436;
            ScriptOffsetInfo.ScriptStringTableStart = (int)reader.ReadUInt32() - map.SecondaryMagic;
            // A position outside the file would make the byte loop below read from a wrong place
            // or throw, so the map is rejected instead.
            if (ScriptOffsetInfo.ScriptStringTableStart < 0 || ScriptOffsetInfo.ScriptStringTableStart >= reader.BaseStream.Length)
            {
                map.CloseMap();
                Maps.Remove(0);
                map = null;
                listScriptNames.Items.Clear();
                MessageBox.Show("Invalid map!");
                return;
            }
            reader.BaseStream.Position = ScriptOffsetInfo.ScriptStringTableStart;
            string table = "";
            byte b;
            // Collects bytes until one of value 205 or the end of the stream; each byte becomes
            // one char with the same code.
            while (reader.BaseStream.Position < reader.BaseStream.Length)
            {
                b = reader.ReadByte();
                if (b == 205) break;
                table += BitConverter.ToChar(new byte[] { b, 0 }, 0);
            }
            // Splits the collected text at every zero byte, so each entry of stringTable is one
            // null-terminated string.
            stringTable = table.Split(UTF8Encoding.UTF8.GetChars(new byte[]{0}));
            // After the loop the position is one past the byte that stopped it, so this stores the
            // position of that byte.
            ScriptOffsetInfo.ScriptStringTableEnd = (int)reader.BaseStream.Position - 1;
            reader.BaseStream.Position = scenario.offset + 440;
            int scriptCount = reader.ReadInt32();
            ScriptOffsetInfo.ScriptsOffset = reader.ReadInt32() - map.SecondaryMagic;
            reader.BaseStream.Position = scenario.offset + 448;
            int globalCount = reader.ReadInt32();
            ScriptOffsetInfo.GlobalsStart = reader.ReadInt32() - map.SecondaryMagic;
            // Each count is checked against the file length before any array is allocated with it.
            if (!entriesFit(reader.BaseStream, scriptCount) || !entriesFit(reader.BaseStream, globalCount))
            {
                map.CloseMap();
                Maps.Remove(0);
                map = null;
                listScriptNames.Items.Clear();
                MessageBox.Show("Invalid map!");
                return;
            }
            scriptNames = new Script[scriptCount];
            globals = new ScriptGlobal[globalCount];

            // This is the offset to the script syntax node dump
            reader.BaseStream.Position = scenario.offset + 0x23c;
            ScriptOffsetInfo.ScriptSyntaxDataStart = reader.ReadInt32() - map.SecondaryMagic;

            try
            {
                reader.BaseStream.Position = ScriptOffsetInfo.ScriptsOffset;
                for (int i = 0; i < scriptNames.Length; i++)
                {
                    scriptNames[i] = new Script { };
                    // Names use a fixed 32-byte field; on the first zero byte the rest of the
                    // field is skipped. Example: "abc" hits zero at j = 3 after reading 4 bytes,
                    // so 28 more are skipped to reach byte 32.
                    for (int j = 0; j < 32; j++)
                    {
                        byte temp = reader.ReadByte();
                        if (temp == 0)
                        {
                            reader.BaseStream.Position += 31 - j; break;
                        }
                        scriptNames[i].Name += BitConverter.ToChar(new byte[] { temp, 0 }, 0);
                    }
                    // Four 16-bit fields follow the name, making each entry 40 bytes, the size
                    // entriesFit assumes.
                    scriptNames[i].Type = reader.ReadInt16();
                    scriptNames[i].ReturnType = reader.ReadInt16();
                    scriptNames[i].ChunkNumber = reader.ReadInt16();
                    scriptNames[i].ExpressionIndex = reader.ReadUInt16();
                    // The list row text is the name plus the ScriptTypes.Names entry indexed by
                    // the script's Type.
                    listScriptNames.Items.Add(scriptNames[i].Name + " - " + ScriptTypes.Names[scriptNames[i].Type]);
                }
            }
            catch
            {
                MessageBox.Show("Error!  No scripts!");
                Text = "Script Tools";
                map.CloseMap();
                Maps.Remove(0);
                map = null;
                listScriptNames.Items.Clear();
                return;
            }

            // Global entries use the same 40-byte layout as scripts, except that the second 16-bit
            // field is skipped.
            try
            {
                reader.BaseStream.Position = ScriptOffsetInfo.GlobalsStart;
                for (int i = 0; i < globals.Length; i++)
                {
                    globals[i] = new ScriptGlobal { };
                    for (int j = 0; j < 32; j++)
                    {
                        byte temp = reader.ReadByte();
                        if (temp == 0)
                        {
                            reader.BaseStream.Position += 31 - j; break;
                        }
                        globals[i].Name += BitConverter.ToChar(new byte[] { temp, 0 }, 0);
                    }
                    globals[i].Type = reader.ReadInt16();
                    reader.ReadInt16(); //unused
                    globals[i].ChunkNumber = reader.ReadInt16();
                    globals[i].ExpressionIndex = reader.ReadUInt16();
                }
            }
            catch { }
        }

        /// <summary>
        /// Rejects negative counts and counts whose 40-byte entries could not fit in the whole
        /// stream. The long cast keeps the product from overflowing: 100,000,000 * 40 exceeds
        /// int.MaxValue.
        /// </summary>
        private static bool entriesFit(Stream s, int count)
        {
            // script name and global entries are 40 bytes each
            return count >= 0 && (long)count * 40 <= s.Length;
        }

        /// <summary>
        /// Does nothing when no map is loaded; otherwise closes the map and removes entry 0 of
        /// Maps.map.
        /// </summary>
        private void closeMapToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (map == null) return;
            if (map.isOpen) map.CloseMap();
            Text = "Script Tools";
            Maps.map.RemoveAt(0);
            map = null;
            listScriptNames.Items.Clear();
        }

        /// <summary>
        /// On a right button release over a selected row, shows the context menu and checks the
        /// Type item whose position equals the script's Type.
        /// </summary>
        private void listBoxRightClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right) return;
            ListBox b = (ListBox)sender;
            if (b.SelectedIndex < 0) return;
            contextMenuStrip1.Show((Control)sender, e.X, e.Y);
            Script s = scriptNames[b.SelectedIndex];
            // The six Type items run Startup, Dormant, Continuous, Static, Stub, Command Script,
            // so a Type of 2 checks Continuous; out-of-range values check nothing.
            if (s.Type >= 0 && s.Type < typeToolStripMenuItem.DropDownItems.Count)
                ((ToolStripMenuItem)typeToolStripMenuItem.DropDownItems[s.Type]).Checked = true;
        }

        /// <summary>
        /// Clears every Type check mark so the next right-click starts with none set.
        /// </summary>
        private void contextMenuStrip1_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            foreach (ToolStripMenuItem t in typeToolStripMenuItem.DropDownItems) t.Checked = false;
        }

        private void decompileSelected(object sender, EventArgs e)
        {
            if (listScriptNames.SelectedIndex < 0) return;
            ScriptEditorForm p = new ScriptEditorForm();
            p.Show();
            p.decompile(scriptNames[listScriptNames.SelectedIndex]);
            p.scriptNum = listScriptNames.SelectedIndex;
        }

        /// <summary>
        /// Writes every global's text, then a blank gap, then each script's text followed by a
        /// blank line, into one file picked by the user.
        /// </summary>
        private void decompileAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (Maps.map.Count == 0) return;
            DialogResult r = saveFileDialog1.ShowDialog();
            if (r != DialogResult.OK) return;

            StreamWriter sw = File.CreateText(saveFileDialog1.FileName);

            foreach (ScriptGlobal g in globals) sw.WriteLine(ScriptEditorForm.DecompileGlobal(g));
            sw.WriteLine("\r\n");
            foreach (Script s in scriptNames)
            {
                sw.WriteLine(ScriptEditorForm.Decompile(s));
                sw.Write("\r\n");
            }
            dbinfo.print();
            scriptDBInfo.print();
            sw.Close();
        }

        /// <summary>
        /// Builds the command table in scriptDBInfo before the user can act.
        /// </summary>
        private void List_Load(object sender, EventArgs e)
        {
            //let's grab the commands from the script server.
            WebClient client = new WebClient();
            StreamReader sr = null;
            string commands;
            // If the web request throws, db.txt in the application folder is read instead.
            try
            {
                //grab commands.
                commands = client.DownloadString("http://scripts.example/scripts/commands.php?app");
            }
            catch
            {
                //read commands off db.
                sr = File.OpenText(Application.StartupPath + "\\db.txt");
                sr.BaseStream.Position = 0;
                commands = sr.ReadToEnd();
            }
            // Walks the text one newline-terminated line at a time; text after the last '\n' is
            // not parsed.
            int pos = 0;
            int end = commands.IndexOf('\n');
            while (end >= 0)
            {
                string Command = commands.Substring(pos, end - pos);
                //break the line into segments
                string[] CommandSegments = Command.Split(new[]{'\t'},StringSplitOptions.RemoveEmptyEntries);
                // A line with fewer than three tab-separated fields ends parsing, so no command
                // after it is added.
                if (CommandSegments.Length < 3)
                {
                    //incomplete line
                    break;
                }

                //First segment should be the function number
                int FunctionNumber = int.Parse(CommandSegments[0]);
                //second segment is the Return type.
                int ReturnType = valueType.typetoint(CommandSegments[1]);
                //third segment is the function name.
                string FunctionName = CommandSegments[2];
                //Now the next number of segments are the params for this command.
                List<int> Params = new List<int>();
                // Every field after the name is one parameter type, in order.
                for (int i = 3; i < CommandSegments.Length; i++)
                {
                    Params.Add(valueType.typetoint(CommandSegments[i]));
                }

                //add the command to the DB
                scriptDBInfo info = new scriptDBInfo
                {
                    identity = FunctionNumber,
                    name = FunctionName,
                    returnType = ReturnType,
                    parameters = Params
                };
                scriptDBInfo.add(info);

                pos = end + 1;
                end = commands.IndexOf('\n', pos);
            }
            // The reader exists only when the fallback file was used.
            if (sr != null) sr.Close();
            else scriptDBInfo.print();

        }

        /// <summary>
        /// Opens an editor bound to the selected index without loading the script's text into it.
        /// </summary>
        private void plaintextCompile(object sender, EventArgs e)
        {
            if (listScriptNames.SelectedIndex < 0) return;
            ScriptEditorForm p = new ScriptEditorForm();
            p.Show();
            p.scriptNum = listScriptNames.SelectedIndex;
        }

        /// <summary>
        /// Compiles every top-level parenthesized form in a chosen text file. Nothing is written to
        /// the map until all forms compile; any failure restores the two static arrays from the
        /// copies taken here and returns.
        /// </summary>
        private void compileAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (Maps.map.Count == 0) return;
            DialogResult r = openScript.ShowDialog();
            if (r != DialogResult.OK) return;

            StreamReader sr = File.OpenText(openScript.FileName);
            string source = sr.ReadToEnd();
            sr.Close();
            int cstart = 0, cpos = 0, expCount = 4;
            List<scriptInfo> scriptNames = new List<scriptInfo> { };
            List<scriptInfo> globals = new List<scriptInfo> { };
            // Compiled headers overwrite slots of the static arrays during the loop, so these
            // array copies are what a failure restores.
            Script[] oldscripts = (Script[])List.scriptNames.Clone();
            ScriptGlobal[] oldglobals = (ScriptGlobal[])List.globals.Clone();
            while (true)
            {
                string line = "";
                // Finds the next '(' and then scans for its matching ')' by counting depth.
                // Example: "(a (b) c)" goes depth 1, 2, 1, 0 and stops at the last ')'.
                cpos = source.IndexOf('(', cstart);
                if (cpos == -1 || cpos >= source.Length) break;
                int depth = 1;
                cstart = cpos;
                while (true)
                {
                    cstart = source.IndexOfAny(new[] { '(', ')' }, cstart + 1);
                    // A '(' with no matching ')' stops the compile like a form that does not
                    // compile.
                    if (cstart == -1)
                    {
                        MessageBox.Show("Error!  Unmatched parenthesis!");
                        List.scriptNames = oldscripts;
                        List.globals = oldglobals;
                        return;
                    }
                    if (source.Substring(cstart, 1) == "(") depth++;
                    else depth--;
                    if (depth == 0) break;
                }
                line = source.Substring(cpos, cstart - cpos + 1);

                // expCount is passed to comp for each form; its running value grows as forms are
                // compiled.
                scriptInfo s = ScriptEditorForm.comp(line, expCount);
                if (s == null)
                {
                    List.scriptNames = oldscripts;
                    List.globals = oldglobals;
                    return;
                }
                // Type 0 marks a script; anything else is a global. Each result fills the next
                // existing slot, so the file cannot hold more forms of a kind than the map already
                // has.
                if (s.type == 0)
                {
                    if (scriptNames.Count >= List.scriptNames.Length)
                    {
                        MessageBox.Show("Add more script chunks!");
                        List.scriptNames = oldscripts;
                        List.globals = oldglobals;
                        return;
                    }
                    List.scriptNames[scriptNames.Count] = s.sinfo;
                    scriptNames.Add(s);
                }
                else
                {
                    if (globals.Count >= List.globals.Length)
                    {
                        MessageBox.Show("Add more global chunks!");
                        List.scriptNames = oldscripts;
                        List.globals = oldglobals;
                        return;
                    }
                    List.globals[globals.Count] = s.ginfo;
                    globals.Add(s);
                }

                // Adds the form's node count, at 20 bytes per node, plus 4. Example: 60 syntax
                // bytes are 3 nodes, so expCount goes from 4 to 11.
                expCount += s.syntax.Count / 20 + 4;
                cstart++;
            }
            // One 20-byte node used as filler wherever nodes are cleared.
            byte[] freeNode = new byte[] { 0, 0, 186, 186, 186, 186, 186, 186, 186, 186, 186, 186, 186, 186, 186, 186, 186, 186, 186, 186 };
            BinaryWriter bw = Maps.map[0].BW;
            int lastSpot = 0;
            for (int i = 0; i < globals.Count; i++)
            {
                // Four filler nodes are written from ChunkNumber - 4, so the syntax bytes start
                // exactly at node ChunkNumber. Example: ChunkNumber 10 starts at byte 120, the
                // fillers end at byte 200, which is node 10.
                int cn = List.globals[i].ChunkNumber - 4;
                bw.BaseStream.Position = ScriptOffsetInfo.ScriptSyntaxDataStart + cn * 20;
                for (int k = 0; k < 4; k++) bw.Write(freeNode);
                byte[] dat = new byte[globals[i].syntax.Count];
                globals[i].syntax.CopyTo(dat);
                bw.Write(dat);
                // Node index just past this form's data; lastSpot keeps the highest reached.
                int currentSpot = (int)(bw.BaseStream.Position - ScriptOffsetInfo.ScriptSyntaxDataStart) / 20;
                if (currentSpot > lastSpot)
                    lastSpot = currentSpot;
                // The i-th compiled global's header replaces the i-th 40-byte entry.
                bw.BaseStream.Position = ScriptOffsetInfo.GlobalsStart + i * 40;
                bw.Write(globals[i].header);
            }
            for (int i = 0; i < scriptNames.Count; i++)
            {
                int cn = List.scriptNames[i].ChunkNumber - 4;
                bw.BaseStream.Position = ScriptOffsetInfo.ScriptSyntaxDataStart + cn * 20;
                for (int k = 0; k < 4; k++) bw.Write(freeNode);
                byte[] dat = new byte[scriptNames[i].syntax.Count];
                scriptNames[i].syntax.CopyTo(dat);
                bw.Write(dat);
                int currentSpot = (int)(bw.BaseStream.Position - ScriptOffsetInfo.ScriptSyntaxDataStart) / 20;
                if (currentSpot > lastSpot)
                    lastSpot = currentSpot;
                bw.BaseStream.Position = ScriptOffsetInfo.ScriptsOffset + i * 40;
                bw.Write(scriptNames[i].header);
            }
            // Re-reads tag index 3 of map 0 to get the 32-bit value at offset + 568, used as the
            // upper node bound.
            BinaryReader br = Maps.map[0].BR;
            TagMeta m = new TagMeta();
            m.ReadMetaFromMap(3, 0, false);
            br.BaseStream.Position = m.offset + 568;
            int maxChunk = br.ReadInt32();
            // Overwrites every node from the end of the new data up to that bound with filler, so
            // no bytes from earlier scripts stay past the compiled data.
            for (int i = lastSpot; i < maxChunk; i++)
            {
                bw.BaseStream.Position = ScriptOffsetInfo.ScriptSyntaxDataStart + i * 20;
                bw.Write(freeNode);
            }
        }

        /// <summary>
        /// Shared by the Constructor items under both Script menus and the context menu; passes the
        /// selected index before showing the form.
        /// </summary>
        private void constructorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (listScriptNames.SelectedIndex < 0) return;
            Constructor c = new Constructor();
            c.toDecompile = listScriptNames.SelectedIndex;
            c.Show();
        }

        /// <summary>
        /// Takes the clicked item's position among the six Type items as the new type, updates the
        /// in-memory script and its list row, and writes the value into the map.
        /// </summary>
        private void typeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            int newType = 0;
            ToolStripMenuItem ts = typeToolStripMenuItem;
            for (int i = 0; i < 6; i++)
            {
                if (ts.DropDownItems[i] == sender)
                {
                    newType = i; 
                    break;
                }
            }
            scriptNames[listScriptNames.SelectedIndex].Type = newType;
            BinaryWriter bw = Maps.map[0].BW;
            // Offset 32 in the 40-byte entry is where Type follows the 32-byte name. Example: row
            // 2 with type 3 writes the byte 3 at ScriptsOffset + 112.
            bw.BaseStream.Position = ScriptOffsetInfo.ScriptsOffset + listScriptNames.SelectedIndex * 40 + 32;
            bw.Write((byte)newType);
            listScriptNames.Items[listScriptNames.SelectedIndex] = scriptNames[listScriptNames.SelectedIndex].Name + " - " + scriptType.types[newType];
        }

        /// <summary>
        /// Opens a Constructor form and sets its scriptNumber to the selected row.
        /// </summary>
        private void constructorToolStripMenuItem4_Click(object sender, EventArgs e)
        {
            if (listScriptNames.SelectedIndex < 0) return;
            Constructor c = new Constructor();
            c.Show();
            c.scriptNumber = listScriptNames.SelectedIndex;
        }

        /// <summary>
        /// Opens the global editor only when a map is loaded and it has at least one global.
        /// </summary>
        private void globalsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (map == null) return;
            if (globals.Length <= 0)
            {
                MessageBox.Show("No globals!");
                return;
            }
            GlobalEditor ge = new GlobalEditor();
            ge.Show();
        }

        /// <summary>
        /// Shared by the four Sort items: the clicked item's position sets sortType and is the only
        /// one left checked, then the scripts are sorted in place and the list is redrawn.
        /// </summary>
        private void orderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (Maps.map.Count <= 0) return;
            int index = 0;
            ToolStripMenuItem ts = sortToolStripMenuItem;
            for (int i = 0; i < 4; i++)
            {
                if (ts.DropDownItems[i] == sender)
                {
                    index = i;
                    ((ToolStripMenuItem)ts.DropDownItems[i]).Checked = true;
                }
                else ((ToolStripMenuItem)ts.DropDownItems[i]).Checked = false;
            }
            sortType = index;
            List<Script> l = new List<Script> { };
            for (int i = 0; i < scriptNames.Length; i++) l.Add(scriptNames[i]);
            l.Sort(new scriptSorter());
            // Copying back into the same array keeps scriptNames and the list rows in the same
            // order after reprintList.
            l.CopyTo(scriptNames);
            reprintList();
        }

        /// <summary>
        /// Rebuilds every row from scriptNames, in its current order.
        /// </summary>
        public void reprintList()
        {
            this.listScriptNames.Items.Clear();
        for (int i = 0; i < scriptNames.Length; i++)
            this.listScriptNames.Items.Add(List.scriptNames[i].Name + " - " + ScriptTypes.Names[List.scriptNames[i].Type]);
        }

        /// <summary>
        /// Compares scripts according to the static sortType, so it must be set before Sort runs.
        /// </summary>
        public class scriptSorter : IComparer<Script>
        {
            public int Compare(Script x, Script y)
            {
                switch (sortType)
                {
                    case 0:
                        if (x.ChunkNumber > y.ChunkNumber) return 1;
                        if (x.ChunkNumber < y.ChunkNumber) return -1;
                        return 0;
                    case 1:
                        if (x.ChunkNumber < y.ChunkNumber) return 1;
                        if (x.ChunkNumber > y.ChunkNumber) return -1;
                        return 0;
                    // Name order uses string.Compare's culture-sensitive comparison; mode 3
                    // negates it.
                    case 2: 
                        return string.Compare(x.Name, y.Name);
                    case 3:
                        return -string.Compare(x.Name, y.Name);
                    default:
                        return 0;
                }
            }
        }
    }
}
