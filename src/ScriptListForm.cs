/*
 * Loads a map's scenario script data into static arrays, lists the scripts, and writes script data
 * back into the open map file. Opening a map reads the string table, the script and global
 * headers, and the syntax data start into ScriptOffsetInfo, and fills scripts, globals and
 * stringTable; the other handlers work from those fields. Row i of listScriptNames always stands
 * for scripts[i], so handlers use SelectedIndex to index scripts. They assume the loaded map is
 * Maps.map[0]. List_Load fills ScriptDatabaseInfo with command signatures when the form starts,
 * before any map is opened.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Windows.Forms;
using HaloMap;

namespace ScriptTools
{
    public partial class ScriptListForm : Form
    {
        public ScriptListForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The map currently shown; null when no map is open. Several handlers test Maps.map.Count
        /// instead, so both must be kept in step.
        /// </summary>
        public Map map;
        /// <summary>
        /// Static so the other forms can read and replace them; after a sort, array order no longer
        /// matches file order, and EntryNumber keeps the file position.
        /// </summary>
        public static Script[] scripts;
        public static ScriptGlobal[] globals;

        public static string[] stringTable;
        public static int SortType;

        /// <summary>
        /// Runs a fixed sequence: close any open map, open the chosen file, check the scenario tag,
        /// read the string table, read the block counts and offsets, check them, then read the
        /// script headers and the global headers. Every failure closes the map and clears the list,
        /// so no partial state is left shown.
        /// </summary>
        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (openMap.ShowDialog() == DialogResult.OK)
            {
                // Only one map is kept at a time, and it is removed at index 0 to match the
                // Maps.map[0] use elsewhere.
                if (map != null)
                    if (map.isOpen)
                    {
                        map.CloseMap();
                        Maps.Remove(0);
                    }
                string path = openMap.FileName;
                int m = Maps.Add(path);
                Maps.map[m].OpenMap(default(MapTypes));
                map = Maps.map[m];
                Text = "Script Tools - " + path;

                TagMeta tmScnr = new TagMeta();
                // Tag 0x003 must be of type "scnr", or the offsets read below would be
                // meaningless.
                tmScnr.ReadMetaFromMap(0x003, m, false);

                if (tmScnr.type != "scnr")
                {
                    map.CloseMap();
                    Maps.Remove(0);
                    map = null;
                    listScriptNames.Items.Clear();
                    MessageBox.Show("Invalid map!");
                    return;
                }

                listScriptNames.Items.Clear();

                BinaryReader r = map.BR;

                r.BaseStream.Position = tmScnr.offset + 0x1B4;

                // Pointers in the tag are turned into file offsets by subtracting SecondaryMagic;
                // every offset below is handled the same way.
                ScriptOffsetInfo.ScriptStringTableStart = (int)r.ReadUInt32() - map.SecondaryMagic;

                r.BaseStream.Position = ScriptOffsetInfo.ScriptStringTableStart;

                string table = "";

                // Reads one byte at a time until a byte of 205, widening each byte to a char. For
                // example, bytes 'a', 0, 'b', 0, 205 give "a\0b\0", which splits into "a", "b" and
                // "".
                for (; ; )
                {
                    byte t = r.ReadByte();
                    if (t == 205)
                        break;
                    table += BitConverter.ToChar(new byte[] { t, 0 }, 0).ToString();
                }

                stringTable = table.Split('\0');

                // Position is one past the 205 byte, so the end recorded is the offset of that
                // byte.
                ScriptOffsetInfo.ScriptStringTableEnd = (int)r.BaseStream.Position - 1;

                r.BaseStream.Position = tmScnr.offset + 0x1B8;

                // Count and pointer sit next to each other, so the second read continues where the
                // first ended.
                int snum = r.ReadInt32();
                ScriptOffsetInfo.ScriptsOffset = r.ReadInt32() - map.SecondaryMagic;

                r.BaseStream.Position = tmScnr.offset + 0x1C0;

                int gnum = r.ReadInt32();
                ScriptOffsetInfo.GlobalsStart = r.ReadInt32() - map.SecondaryMagic;

                r.BaseStream.Position = tmScnr.offset + 0x23C;
                ScriptOffsetInfo.ScriptSyntaxDataStart = r.ReadInt32() - map.SecondaryMagic;

                long mapLength = r.BaseStream.Length;
                // Rejects negative counts and counts whose 0x28-byte records could not fit in the
                // file. The long cast keeps, for example, 0x10000000 * 0x28 from overflowing int.
                if (snum < 0 || gnum < 0 || (long)snum * 0x28 > mapLength || (long)gnum * 0x28 > mapLength)
                {
                    map.CloseMap();
                    Maps.Remove(0);
                    map = null;
                    listScriptNames.Items.Clear();
                    MessageBox.Show("Invalid map!");
                    return;
                }

                scripts = new Script[snum];

                try
                {
                    r.BaseStream.Position = ScriptOffsetInfo.ScriptsOffset;

                    // Each record is 0x28 bytes: a name field of 0x20 bytes, then four 16-bit
                    // values.
                    for (int index = 0; index < scripts.Length; index++)
                    {
                        Script script = scripts[index] = new Script();
                        script.EntryNumber = index;
                        // On a terminator the position skips the rest of the name field. For
                        // "intro" the zero comes at i = 5, and the skip is 0x1F - 5 = 26, so 5 + 1
                        // + 26 = 32 bytes are used, assuming one byte per char. A name filling all
                        // 0x20 bytes has no terminator, and the loop ends on its own.
                        for (int i = 0; i < 0x20; i++)
                        {
                            char c = r.ReadChar();
                            if (c == '\0')
                            {
                                r.BaseStream.Position += 0x1F - i;
                                break;
                            }
                            script.Name += c;
                        }
                        script.Type = r.ReadInt16();
                        script.ReturnType = r.ReadInt16();
                        script.ChunkNumber = r.ReadInt16();
                        script.ExpressionIndex = r.ReadUInt16();

                        // The row text indexes ScriptTypes.Names with the raw Type. An index out
                        // of range lands in the catch below, just as a read past the end of the
                        // stream does.
                        listScriptNames.Items.Add(script.Name + " - " + ScriptTypes.Names[script.Type]);
                    }
                }
                catch
                {
                    MessageBox.Show("Error! No scripts!");
                    Text = "Script Tools";
                    map.CloseMap();
                    Maps.Remove(0);
                    map = null;
                    listScriptNames.Items.Clear();
                    return;
                }

                globals = new ScriptGlobal[gnum];
                try
                {
                    r.BaseStream.Position = ScriptOffsetInfo.GlobalsStart;

                    for (int index = 0; index < globals.Length; index++)
                    {
                        globals[index] = new ScriptGlobal();
                        // Same 0x20-byte name field as for scripts, but each byte is widened to a
                        // char directly instead of using ReadChar.
                        for (int i = 0; i < 0x20; i++)
                        {
                            byte c = r.ReadByte();

                            if (c == '\0')
                            {
                                r.BaseStream.Position += 0x1F - i;
                                break;
                            }

                            globals[index].Name += BitConverter.ToChar(new byte[] { c, 0 }, 0);
                        }
                        globals[index].Type = r.ReadInt16();
                        // Skips the 16-bit value between Type and ChunkNumber, keeping the record
                        // at 0x28 bytes.
                        r.ReadInt16();
                        globals[index].ChunkNumber = r.ReadInt16();
                        globals[index].ExpressionIndex = r.ReadUInt16();
                    }
                }
                catch { }
            }
        }

        private void closeMapToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (map == null)
                return;
            if (map.isOpen)
                map.CloseMap();
            Text = "Script Tools";
            // Clears the map fields and the window title so that later handlers see that no map is
            // loaded.
            Maps.map.RemoveAt(0);
            map = null;
            listScriptNames.Items.Clear();
        }

        private void listBoxRightClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;

            ListBox l = (ListBox)sender;

            if (l.SelectedIndex < 0)
                return;

            // The menu only opens when a row is selected, so scripts[SelectedIndex] below is in
            // range.
            contextMenuStrip1.Show((Control)sender, e.X, e.Y);

            // The Type submenu items are in Type value order, so the item at index Type is the one
            // checked.
            Script script = scripts[l.SelectedIndex];

            ((ToolStripMenuItem)typeToolStripMenuItem.DropDownItems[script.Type]).Checked = true;
        }

        private void contextMenuStrip1_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            // Clears every check so the next opening shows only the type of the script it was
            // opened for.
            foreach (object o in typeToolStripMenuItem.DropDownItems)
            {
                ToolStripMenuItem o2 = (ToolStripMenuItem)o;
                o2.Checked = false;
            }
        }

        /// <summary>
        /// Shared by a list double-click and the two Plaintext menu items.
        /// </summary>
        private void decompileSelected(object sender, EventArgs e)
        {
            if (listScriptNames.SelectedIndex < 0)
                return;

            ScriptEditorForm SEF = new ScriptEditorForm();
            SEF.Show();
            // Works because row SelectedIndex of the list matches scripts[SelectedIndex].
            SEF.decompile(scripts[listScriptNames.SelectedIndex]);
            SEF.scriptNum = listScriptNames.SelectedIndex;
        }

        /// <summary>
        /// Writes every global, one per line, then a blank separator, then each script with a blank
        /// line after it.
        /// </summary>
        private void decompileAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (Maps.map.Count == 0)
                return;

            if (saveFileDialog1.ShowDialog() != DialogResult.OK)
                return;

            string path = saveFileDialog1.FileName;

            StreamWriter ws = File.CreateText(path);

            foreach (ScriptGlobal g in globals)
                ws.WriteLine(ScriptEditorForm.DecompileGlobal(g));
            ws.WriteLine("\r\n");

            foreach (Script s in scripts)
            {
                ws.WriteLine(ScriptEditorForm.Decompile(s));
                // WriteLine followed by Write("\r\n") leaves one blank line between scripts.
                ws.Write("\r\n");
            }

            // db.txt is deleted and then saved again from the signatures, so it matches what is in
            // memory after this export; the values go to log.txt.
            FileInfo fi = new FileInfo(Path.Combine(Application.StartupPath, "db.txt"));

            if (fi.Exists)
                fi.Delete();

            ScriptDatabase.Save(new FileInfo(Path.Combine(Application.StartupPath, "log.txt")));
            ScriptDatabaseInfo.Save(fi);

            ws.Close();
        }

        /// <summary>
        /// Loads the command signatures used by the script tools, from the configured address or,
        /// if the download throws, from db.txt. Each line holds tab-separated fields: identity,
        /// return type name, command name, then the parameter type names. For example,
        /// "5\tX\tfoo\tY\tZ\n" adds Identity 5, Name "foo" and two parameters.
        /// </summary>
        private void List_Load(object sender, EventArgs e)
        {
            WebClient wc = new WebClient();

            StreamReader r = null;
            string data;

            try
            {
                data = wc.DownloadString(Properties.Settings.Default.CommandsAddress);
            }
            catch
            {
                r = File.OpenText(Application.StartupPath + "\\db.txt");
                r.BaseStream.Position = 0;
                data = r.ReadToEnd();
            }

            int pos = 0;

            int end = data.IndexOf('\n');

            // Parsing ends at the first line with fewer than three fields. Text after the last
            // '\n' is never read, because IndexOf then returns -1.
            while (end >= 0)
            {
                // RemoveEmptyEntries makes runs of tabs count as one separator.
                string[] fields = data.Substring(pos, end - pos).Split(new char[] { '\t' }, StringSplitOptions.RemoveEmptyEntries);

                if (fields.Length < 3)
                    break;

                int Identity = int.Parse(fields[0]);
                int ReturnType = ScriptValueTypes.GetIndex(fields[1]);
                string Name = fields[2];
                List<int> args = new List<int>();
                for (int i = 3; i < fields.Length; i++)
                    args.Add(ScriptValueTypes.GetIndex(fields[i]));

                ScriptDatabaseInfo.Add(new ScriptDatabaseInfo() { Identity = Identity, Name = Name, ReturnType = ReturnType, Parameters = args });

                pos = end + 1;
                end = data.IndexOf('\n', pos);
            }

            // A successful download is saved to db.txt, so the next start can fall back to it.
            if (r != null)
                r.Close();

            else
                ScriptDatabaseInfo.Save(new FileInfo(Path.Combine(Application.StartupPath, "db.txt")));
        }

        /// <summary>
        /// Opens an empty editor tied to the selected script number and loads no text into it.
        /// </summary>
        private void plaintextCompile(object sender, EventArgs e)
        {
            if (listScriptNames.SelectedIndex < 0)
                return;

            ScriptEditorForm SEF = new ScriptEditorForm();
            SEF.Show();
            SEF.scriptNum = listScriptNames.SelectedIndex;
        }

        /// <summary>
        /// Splits the chosen file into top-level parenthesised blocks and compiles each one with
        /// ScriptEditorForm.comp. Compiled scripts and globals fill the arrays from slot 0 in file
        /// order. The results are then written into the map: headers at 0x28-byte steps, and syntax
        /// at 20-byte node steps starting at ScriptSyntaxDataStart.
        /// </summary>
        private void compileAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (Maps.map.Count == 0)
                return;

            if (openScript.ShowDialog() != DialogResult.OK)
                return;

            string path = openScript.FileName;

            StreamReader sr = File.OpenText(path);
            string script = sr.ReadToEnd();
            sr.Close();

            // cn is the chunk number handed to comp. It starts at 4 and grows by each block's node
            // count plus 4.
            int from = 0,
                to = 0,
                cn = 4;

            var scriptInfos = new List<scriptInfo>();
            var globalInfos = new List<scriptInfo>();

            //Dump globals & scripts to be overridden in case something breaks
            Script[] tempScripts = (Script[])scripts.Clone();
            ScriptGlobal[] tempGlobals = (ScriptGlobal[])globals.Clone();

            while (true)
            {
                from = script.IndexOf('(', to);

                if (from == -1 || from >= script.Length)
                    break;

                int depth = 1;

                to = from;

                while (true)
                {
                    // Tracks nesting depth. For "(a (b) c)" the '(' at 3 raises depth to 2, the
                    // ')' at 5 lowers it to 1, and the ')' at 8 lowers it to 0, so the block spans
                    // 0 to 8.
                    to = script.IndexOfAny(new char[] { '(', ')' }, to + 1);

                    // A '(' with no matching ')' stops the compile like a block that does not
                    // compile.
                    if (to == -1)
                    {
                        MessageBox.Show("Error!  Unmatched parenthesis!");
                        scripts = tempScripts;
                        globals = tempGlobals;
                        return;
                    }
                    if (script.Substring(to, 1) == "(")
                        depth++;
                    else
                    {
                        depth--;
                        if (depth == 0)
                            break;
                    }
                }

                // A null result means the block did not compile, and the saved arrays are put
                // back.
                scriptInfo expInfo = ScriptEditorForm.comp(script.Substring(from, to - from + 1), cn);

                if (expInfo == null)
                {
                    scripts = tempScripts;
                    globals = tempGlobals;
                    return;
                }

                // Type 0 marks a script. Any other type marks a global.
                if (expInfo.type == 0)
                {
                    if (scriptInfos.Count >= scripts.Length)
                    {
                        MessageBox.Show("Add more script chunks!");
                        scripts = tempScripts;
                        globals = tempGlobals;
                        return;
                    }
                    // Slots are filled by arrival order, so EntryNumber is reset to match the slot
                    // and the header written below.
                    expInfo.sinfo.EntryNumber = scriptInfos.Count;
                    scripts[scriptInfos.Count] = expInfo.sinfo;
                    scriptInfos.Add(expInfo);
                }
                else
                {
                    if (globalInfos.Count >= globals.Length)
                    {
                        MessageBox.Show("Add more global chunks!");
                        scripts = tempScripts;
                        globals = tempGlobals;
                        return;
                    }
                    globals[globalInfos.Count] = expInfo.ginfo;
                    globalInfos.Add(expInfo);
                }

                // A 200-byte syntax holds 10 nodes, so cn moves from 4 to 18. This leaves four
                // spare nodes ahead of the next block.
                cn += expInfo.syntax.Count / 20 + 4;
                to++;
            }

            // The 20-byte value written into every node that is cleared.
            byte[] freeNode = new byte[] { 0, 0, 0xBA, 0xBA, 0xBA, 0xBA, 0xBA, 0xBA, 0xBA, 0xBA, 0xBA, 0xBA, 0xBA, 0xBA, 0xBA, 0xBA, 0xBA, 0xBA, 0xBA, 0xBA };

            BinaryWriter w = Maps.map[0].BW;
            int highestcn = 0;

            for (int i = 0; i < globalInfos.Count; i++)
            {
                // The write starts four nodes before ChunkNumber. The four freeNode entries fill
                // those nodes, and the syntax starts at node ChunkNumber; with ChunkNumber 4 that
                // is node 0 through 3, then node 4.
                int chunkIndex = globals[i].ChunkNumber - 4;

                w.BaseStream.Position = ScriptOffsetInfo.ScriptSyntaxDataStart + (chunkIndex * 20);

                for (int j = 0; j < 4; j++)
                    w.Write(freeNode);

                byte[] bt = new byte[globalInfos[i].syntax.Count];
                globalInfos[i].syntax.CopyTo(bt);
                w.Write(bt);

                // The node index just past this block. For 200 bytes starting at node 4, this is
                // (80 + 200) / 20 = 14.
                int tempcn = ((int)w.BaseStream.Position - ScriptOffsetInfo.ScriptSyntaxDataStart) / 20;

                if (tempcn > highestcn)
                    highestcn = tempcn;

                w.BaseStream.Position = ScriptOffsetInfo.GlobalsStart + (i * 0x28);

                w.Write(globalInfos[i].header);
            }

            for (int i = 0; i < scriptInfos.Count; i++)
            {
                int chunkIndex = scripts[i].ChunkNumber - 4;

                w.BaseStream.Position = ScriptOffsetInfo.ScriptSyntaxDataStart + (chunkIndex * 20);

                for (int j = 0; j < 4; j++)
                    w.Write(freeNode);

                byte[] bt = new byte[scriptInfos[i].syntax.Count];
                scriptInfos[i].syntax.CopyTo(bt);
                w.Write(bt);

                int tempcn = ((int)w.BaseStream.Position - ScriptOffsetInfo.ScriptSyntaxDataStart) / 20;

                if (tempcn > highestcn)
                    highestcn = tempcn;

                w.BaseStream.Position = ScriptOffsetInfo.ScriptsOffset + (i * 0x28);

                w.Write(scriptInfos[i].header);
            }

            // Reads the node count from the scenario tag, so every node between the last written
            // block and the end is cleared.
            BinaryReader r = Maps.map[0].BR;
            TagMeta scriptMeta = new TagMeta();
            scriptMeta.ReadMetaFromMap(0x003, 0, false);
            r.BaseStream.Position = scriptMeta.offset + 0x238;

            int chunkCount = r.ReadInt32();
            for (int i = highestcn; i < chunkCount; i++)
            {
                w.BaseStream.Position = ScriptOffsetInfo.ScriptSyntaxDataStart + (i * 20);
                w.Write(freeNode);
            }
        }

        private void constructorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (listScriptNames.SelectedIndex < 0)
                return;

            Constructor CF = new Constructor();

            CF.toDecompile = listScriptNames.SelectedIndex;

            CF.Show();
        }

        /// <summary>
        /// Finds which of the six Type items sent the click; its index is the new type value, and
        /// it defaults to 0 when none match.
        /// </summary>
        private void typeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            int index = 0;

            ToolStripMenuItem typeMenu = typeToolStripMenuItem;
            for (int i = 0; i < 6; i++)
            {
                if (typeMenu.DropDownItems[i] == sender)
                {
                    index = i;
                    break;
                }
            }

            scripts[listScriptNames.SelectedIndex].Type = index;

            BinaryWriter w = Maps.map[0].BW;

            // Uses EntryNumber rather than the list index, because sorting moves scripts away from
            // their file order. The + 0x20 lands on Type, right after the name field.
            w.BaseStream.Position = ScriptOffsetInfo.ScriptsOffset + (scripts[listScriptNames.SelectedIndex].EntryNumber * 0x28) + 0x20;

            w.Write((byte)index);

            // Only this row is rewritten, so the list keeps its current order.
            listScriptNames.Items[listScriptNames.SelectedIndex] = scripts[listScriptNames.SelectedIndex].Name + " - " + ScriptTypes.Names[index];
        }

        /// <summary>
        /// Like constructorToolStripMenuItem_Click, but sets scriptNumber, and only after the form
        /// is shown.
        /// </summary>
        private void constructorToolStripMenuItem4_Click(object sender, EventArgs e)
        {
            //Recompile

            if (listScriptNames.SelectedIndex < 0)
                return;

            Constructor CF = new Constructor();

            CF.Show();

            CF.scriptNumber = listScriptNames.SelectedIndex;
        }

        private void globalsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (map == null)
                return;

            // The globals array is filled only when a map is opened.
            if (globals.Length == 0)
            {
                MessageBox.Show("No globals!");
                return;
            }

            ScriptGlobalEditorForm SGE = new ScriptGlobalEditorForm();

            SGE.Show();
        }

        /// <summary>
        /// Shared by all four Sort items. The item's position, 0 to 3, becomes SortType, and only
        /// that item stays checked.
        /// </summary>
        private void orderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (Maps.map.Count <= 0)
                return;

            int index = 0;

            ToolStripMenuItem sort = sortToolStripMenuItem;

            for (int i = 0; i < 4; i++)
            {
                if (sort.DropDownItems[i] == sender)
                {
                    index = i;
                    ((ToolStripMenuItem)sort.DropDownItems[i]).Checked = true;
                }
                else
                    ((ToolStripMenuItem)sort.DropDownItems[i]).Checked = false;
            }

            // Stored before the sort so that ScriptListComparer runs after the new value is in
            // place.
            SortType = index;

            List<Script> sScripts = new List<Script>();

            for (int i = 0; i < scripts.Length; i++)
                sScripts.Add(scripts[i]);

            sScripts.Sort(new ScriptListComparer());

            // Copies back into the same array, so every reference to scripts sees the new order.
            sScripts.CopyTo(scripts);

            reprintList();
        }

        /// <summary>
        /// Rebuilds every row, so row i again matches scripts[i] after the array changes.
        /// </summary>
        public void reprintList()
        {
            listScriptNames.Items.Clear();
            for (int i = 0; i < scripts.Length; i++)
            {
                Script script = scripts[i];
                listScriptNames.Items.Add(script.Name + " - " + ScriptTypes.Names[script.Type]);
            }
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AboutBox1 AB = new AboutBox1();
            AB.ShowDialog();
        }

        /// <summary>
        /// Forces the Order sort, in the same way a click on the Order item does, before reading
        /// chunk numbers from the end of the arrays.
        /// </summary>
        private void addScriptChunkToolStripMenuItem_Click(object sender, EventArgs e)
        {
            //Jsut in case
            if (Maps.map.Count <= 0)
                return;

            int index = 0;

            ToolStripMenuItem sort = sortToolStripMenuItem;

            for (int i = 0; i < 4; i++)
            {
                if (sort.DropDownItems[i] == orderToolStripMenuItem)
                {
                    index = i;
                    ((ToolStripMenuItem)sort.DropDownItems[i]).Checked = true;
                }
                else
                    ((ToolStripMenuItem)sort.DropDownItems[i]).Checked = false;
            }

            SortType = index;

            List<Script> sScripts = new List<Script>();

            for (int i = 0; i < scripts.Length; i++)
                sScripts.Add(scripts[i]);

            sScripts.Sort(new ScriptListComparer());

            sScripts.CopyTo(scripts);

            // The highest chunk is taken from the last script and the last global, if any, so the
            // script array must be non-empty.
            int highestChunk = scripts[scripts.Length - 1].ChunkNumber;

            if (globals.Length > 0 && globals[globals.Length - 1].ChunkNumber > highestChunk)
                highestChunk = globals[globals.Length - 1].ChunkNumber;

            // Passes the highest chunk number found, then rebuilds the list to match the arrays.
            ScriptChunkAdder.CreateScript(type.Script, "blank", highestChunk);

            reprintList();
        }
    }
}
