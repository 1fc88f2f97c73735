/*
 * Builds an editable tree of script constructs on a scrolling panel and fills each node's dropdown
 * with the values it may take. Each ConstructBox is one node: child points to its first parameter
 * and sibling to the next parameter of the same parent. Its line and indent place it on a grid of
 * 25-pixel rows and 30-pixel columns, and "(" and ")" labels bracket a command's parameters.
 * Dropping a tree node on a box calls makeCommand, which turns the box into a command, a reference
 * or a blank, adds or removes parameter boxes and shifts every box below. loadValues fills the
 * choices from ScriptListForm's static lists or by reading the first loaded map's meta, and
 * dropdownValue pairs each shown name with four bytes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using HaloMap;

namespace ScriptTools
{
    /// <summary>
    /// Whether a compiled block is a script or a global.
    /// </summary>
    public enum type { Script, Global }

    /// <summary>
    /// One compiled block. type marks it as a script or a global, and sinfo or ginfo holds the
    /// matching record.
    /// </summary>
    public class scriptInfo
    {
        /// <summary>
        /// Grows as bytes are appended, so it has no fixed length.
        /// </summary>
        public List<Byte> syntax;
        /// <summary>
        /// Fixed at 40 bytes by the constructor.
        /// </summary>
        public byte[] header;
        public type type;
        public Script sinfo;
        public ScriptGlobal ginfo;

        /// <summary>
        /// header starts as 40 zero bytes and syntax starts empty. sinfo and ginfo stay null until
        /// a caller sets them.
        /// </summary>
        public scriptInfo()
        {
            header = new Byte[40];
            syntax = new List<Byte>();
        }
    }

    /// <summary>
    /// A combo box that acts as one node of the script tree and also lays itself out on its parent
    /// panel. The panel must be its Parent, and the Constructor form must sit four Parent steps
    /// above it, because makeCommand casts both.
    /// </summary>
    public class ConstructBox : ComboBox
    {
        /// <summary>
        /// -1 means an empty slot. -2 and -3 mean a global or script reference. 0 and 1 are begin
        /// and begin_random. 2 and up are command identities looked up in ScriptDatabaseInfo.Entries.
        /// </summary>
        public int identity;
        /// <summary>
        /// Index into ScriptDatabaseInfo.Entries of the chosen command entry, or -1 for none.
        /// Entries that share an identity sit next to each other, which is how makeCommand steps
        /// from one entry to the next.
        /// </summary>
        public int scriptNum;
        /// <summary>
        /// Code used to index ScriptTools.valueType.types. In loadValues, 0 lets the global and
        /// script lists show every entry, and in makeCommand a code below 5 is replaced by the
        /// command's return type.
        /// </summary>
        public int valueType;
        /// <summary>
        /// How many parameter boxes hang off child. begin and begin_random start with 1 and gain
        /// one more each time the same command is dropped again.
        /// </summary>
        public int paramCount;
        /// <summary>
        /// First parameter box, or null for a blank or a reference.
        /// </summary>
        public ConstructBox child;
        /// <summary>
        /// Next parameter of the same parent command, or null after the last one.
        /// </summary>
        public ConstructBox sibling;
        /// <summary>
        /// Created only when the box becomes a command and removed when it turns blank. indent and
        /// line move both labels only when both exist.
        /// </summary>
        public Label openP;
        public Label closeP;
        private int indentation;
        private int lineNum;
        public bool followed;

        /// <summary>
        /// The value type codes that the constructor handles itself, as in ScriptValueTypes.Names.
        /// </summary>
        public enum valueTypes { _void = 4, _boolean = 5, _real = 6, _short = 7, _long = 8, _string = 9, _aitype = 19, _secondaryaitype = 31 }

        /// <summary>
        /// Setting the level puts the box at 30 pixels per level plus 30, and the parentheses one
        /// column to its left. For example, level 2 puts the box at 90 and the labels at 60.
        /// </summary>
        public int indent
        {
            get { return indentation; }
            set
            {
                indentation = value;
                this.Left = (value * 30) + 30;
                if (openP != null && closeP != null)
                {
                    openP.Left = value * 30;
                    closeP.Left = value * 30;
                }
            }
        }
        public int line
        {
            get { return lineNum; }
            set
            {
                int change = value - lineNum;
                lineNum = value;
                this.Top = value * 25;
                if (openP != null && closeP != null)
                {
                    openP.Top += change * 25;
                    closeP.Top += change * 25;
                }
            }
        }

        /// <summary>
        /// Writes lineNum and indentation directly, so the setters' label moves are skipped because
        /// no labels exist yet. Left matches what the indent setter gives. The box starts as a
        /// blank with no command entry.
        /// </summary>
        public ConstructBox(int line, int indent)
        {
            identity = -1;
            scriptNum = -1;
            lineNum = line;
            this.Top = line * 25;
            indentation = indent;
            this.Left = (indent + 1) * 30;
            this.Width = 200;
            this.DisplayMember = "name";
            this.AllowDrop = true;
                //Associating events - drags and right click
            this.DragEnter += new DragEventHandler(constructBox_DragEnter);
            this.DragDrop += new DragEventHandler(constructBox_DragDrop);
            this.MouseDown += new MouseEventHandler(ConstructBox_MouseClick);
        }

        /// <summary>
        /// Only the right button opens the dialog. The dialog is shown modally with this box's
        /// current type preselected, and its OK button is wired to InfoOK_Click on this box before
        /// it is shown.
        /// </summary>
        public void ConstructBox_MouseClick(Object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right) return;
            ConstructBox cb = (ConstructBox)sender;
            ConstructBoxInfo cbi = new ConstructBoxInfo();
            cbi.loadValue(cb.valueType);
            cbi.btnOK.Click += new EventHandler(InfoOK_Click);
            cbi.ShowDialog();
            cbi.Dispose();
        }

        /// <summary>
        /// The dialog is reached as the OK button's Parent. The chosen type name is turned back
        /// into a code and stored before the box is refreshed.
        /// </summary>
        public void InfoOK_Click(Object sender, EventArgs e)
        {
            ConstructBoxInfo cbi = (ConstructBoxInfo)((Button)sender).Parent;
            int newType = ScriptTools.valueType.typetoint(cbi.cboTypes.Text);
            this.valueType = newType;
            // A blank reloads its choices for the new type. A global or script reference reloads
            // its list, which loadValues filters by the valueType just set.
            if (identity == -1)
                loadValues(newType);
            else if (identity < -1)
                loadValues(identity);
            else
            {
                string newText;
                // A command keeps its name and only changes the type suffix. For example, identity
                // 0 becomes "begin - " followed by the new type's name.
                if (identity < 2)
                {
                    newText = identity == 0 ? "begin" : "begin_random";
                }
                else
                {
                    newText = ScriptDatabaseInfo.Entries[scriptNum].Name;
                }
                Items.Clear();
                newText += " - " + ScriptTools.valueType.types[newType];
                Items.Add(new dropdownValue(newText));
                this.Text = newText;
            }
            cbi.Close();
        }

        /// <summary>
        /// Accepts every drag as a copy. The real check of the data happens on drop.
        /// </summary>
        public void constructBox_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Copy;
        }

        public void constructBox_DragDrop(object sender, DragEventArgs e)
        {
            // Expects a TreeNode whose Name holds a whole-number identity. Int32.Parse throws if
            // Name is not a number.
            TreeNode node = (TreeNode)e.Data.GetData("System.Windows.Forms.TreeNode");
            int identity = Int32.Parse(node.Name);
            ConstructBox cb = (ConstructBox)sender;
            cb.makeCommand(identity);
        }

        #region info setups
        /// <summary>
        /// Drops any command entry, clears the choices and allows typed text. A few fixed lists
        /// later switch to DropDownList. Every list is read from Maps.map[0].
        /// </summary>
        public void loadValues(int type)
        {
            scriptNum = -1;
            Items.Clear();
            DropDownStyle = ComboBoxStyle.DropDown;
            Map map = Maps.map[0];
            TagMeta meta = new TagMeta();
            BinaryReader br = map.BR;

            // Codes 4 and up show "<type name>" as a placeholder. References (-2, -3) keep their
            // current text.
            if (type >= 4) this.Text = "<" + ScriptTools.valueType.types[type] + ">";

            #region build values
                //==============Global=================
            if (type == -2)
            {
                // Each item stores the global's index i as its four bytes. valueType here is still
                // the caller's value, because it is overwritten with type only at the end of the
                // method.
                for (int i = 0; i < ScriptListForm.globals.Length; i++)
                {
                    if (this.valueType == 0 || this.valueType == ScriptListForm.globals[i].Type)
                        Items.Add(new dropdownValue(ScriptListForm.globals[i].Name, i));
                }
            }
                //==============Script=================
            else if (type == -3)
            {
                // Only scripts whose Type is 3 are offered. Their return type must match valueType
                // unless valueType is 0, and each item stores the script's EntryNumber.
                for (int i = 0; i < ScriptListForm.scripts.Length; i++)
                {
                    if (ScriptListForm.scripts[i].Type == 3)
                    {
                        if (this.valueType == 0 ||
                            ScriptListForm.scripts[i].ReturnType == this.valueType)
                            Items.Add(new dropdownValue(ScriptListForm.scripts[i].Name, ScriptListForm.scripts[i].EntryNumber));
                    }
                }
            }
                //==============Boolean=================
            else if (type == 5)
            {
                // The first byte holds 1 or 0 and the other three bytes are 0xFF, as given.
                Items.Add(new dropdownValue("True", 1, 0xFF, 0xFF, 0xFF));
                Items.Add(new dropdownValue("False", 0, 0xFF, 0xFF, 0xFF));
                DropDownStyle = ComboBoxStyle.DropDownList;
            }
                //==============Combat Status=================
            else if (type == 7)
            {
                // Fixed names with values 39 to 50 in the first byte, each followed by 0x83, 0xFF,
                // 0xFF.
                Items.Add(new dropdownValue("ai_combat_status_alert", 39, 0x83, 0xFF, 0xFF));
                Items.Add(new dropdownValue("ai_combat_status_active", 40, 0x83, 0xFF, 0xFF));
                Items.Add(new dropdownValue("ai_combat_status_uninspected", 41, 0x83, 0xFF, 0xFF));
                Items.Add(new dropdownValue("ai_combat_status_definite", 42, 0x83, 0xFF, 0xFF));
                Items.Add(new dropdownValue("ai_combat_status_certain", 43, 0x83, 0xFF, 0xFF));
                Items.Add(new dropdownValue("ai_combat_status_visible", 44, 0x83, 0xFF, 0xFF));
                Items.Add(new dropdownValue("ai_combat_status_clear_los", 45, 0x83, 0xFF, 0xFF));
                Items.Add(new dropdownValue("ai_combat_status_dangerous", 46, 0x83, 0xFF, 0xFF));
                Items.Add(new dropdownValue("ai_combat_status_idle", 47, 0x83, 0xFF, 0xFF));
                Items.Add(new dropdownValue("ai_movement_patrol", 48, 0x83, 0xFF, 0xFF));
                Items.Add(new dropdownValue("ai_movement_combat", 49, 0x83, 0xFF, 0xFF));
                Items.Add(new dropdownValue("ai_movement_flee", 50, 0x83, 0xFF, 0xFF));
            }
                //==============FX=================
                //==============Sound=================
            else if (type == 16 || type == 13)
            {
                // Both kinds read a block from tag 3's meta. A count and a pointer sit at
                // fileOffset, and records are span bytes apart.
                int fileOffset = 0,
                    span = 0;

                meta.ReadMetaFromMap(3, 0, false);
                if (type == 13) { fileOffset = 0x108; span = 0x44; }
                else { fileOffset = 0x1F0; span = 0x24; }
                // The count and pointer are read in sequence from meta.offset + fileOffset. The
                // pointer becomes a stream position by subtracting map.SecondaryMagic.
                br.BaseStream.Position = meta.offset + fileOffset;
                int count = br.ReadInt32();
                br.BaseStream.Position = br.ReadUInt32() - map.SecondaryMagic;
                for (int i = 0; i < count; i++)
                {
                    // Only the low two bytes are filled, so the index is an unsigned 16-bit value.
                    // For example, bytes 0x05, 0x01 give 0x0105 = 261.
                    byte[] toInt32 = new Byte[4];
                    for (int j = 0; j < 2; j++)
                    {
                        toInt32[j] = br.ReadByte();
                    }
                    int index = BitConverter.ToInt32(toInt32, 0);
                    Items.Add(new dropdownValue(map.Strings.Name[index], i));
                    // Two bytes of each record are already read, so skipping span - 2 lands on the
                    // next record. For type 13 that is 0x44 - 2 = 0x42.
                    br.BaseStream.Position += span - 2;
                }
            }
            else if (type > 13 && type < 19 || type > 21 && type < 25 ||
                type == 27 || type == 31 || type > 49)
            {
                // Handles types 14–18 (16 is taken above), 22–24, 27, 31 and above 49. Each record
                // has ignoreOffset bytes, then a 32-byte name, then the rest up to byteOffset
                // bytes. A type with no case keeps tag 3 with zero offsets.
                int metaNum = 3, fileOffset = 0, byteOffset = 0, ignoreOffset = 0;
                switch (type)
                {
                    case 14:
                        fileOffset = 0x1E0; ignoreOffset = 4; byteOffset = 56; break;
                    case 15:
                        fileOffset = 0x1E8; ignoreOffset = 4; byteOffset = 64; break;
                    case 18:
                        fileOffset = 0xA0; byteOffset = 40; break;
                    case 22:
                        // Uses the first tag named ai\all. If no tag has that name, metaNum stays
                        // 3.
                        fileOffset = 0x54; byteOffset = 32;
                        //find the actual meta of type "ai"
                        for (int i = 0; i < map.FileNames.Name.Length; i++)
                            if (map.FileNames.Name[i] == @"ai\all")
                            {
                                metaNum = i;
                                break;
                            }
                        break;
                    case 23:
                        fileOffset = 0x240; byteOffset = 124; break;
                    case 24:
                        fileOffset = 0xF8; byteOffset = 68; break;
                    case 27:
                        // Uses the first tag whose type is "hudg", and falls back to 3 if none is
                        // found.
                        fileOffset = 0x124; byteOffset = 104;
                        //find the actual meta of type "hudg"
                        for (int i = 0; i < map.FileNames.Name.Length; i++)
                            if (map.MetaInfo.TagType[i] == "hudg")
                            {
                                metaNum = i;
                                break;
                            }
                        break;
                    case 31:
                        // A fixed first choice sits ahead of the map's entries, which then use the
                        // same layout as types 50 to 56.
                        Items.Add(new dropdownValue("ai_current_actor", 14, 0x83, 0xFF, 0xFF));
                        fileOffset = 0x48; byteOffset = 36; break;
                    case 50:
                    case 51:
                    case 52:
                    case 53:
                    case 54:
                    case 55:
                    case 56:
                        fileOffset = 0x48; byteOffset = 36; break;
                }
                meta.ReadMetaFromMap(metaNum, 0, false);
                br.BaseStream.Position = meta.offset + fileOffset;
                // items is read before the pointer, so the loop below runs for that count even
                // when the jump fails.
                int items = br.ReadInt32();
                // If setting the position throws, the user is told the map has none of this kind.
                try
                {
                    br.BaseStream.Position = br.ReadUInt32() - map.SecondaryMagic;
                }
                catch
                {
                    MessageBox.Show("There are no " + ScriptTools.valueType.types[type] + " in this map.");
                }
                for (int i = 0; i < items; i++)
                {
                    br.BaseStream.Position += ignoreOffset;
                    string name = "";
                    // Reads the name one char at a time. On a zero char at step j, j + 1 positions
                    // are used and the skip of 31 - j completes the 32-position field. A name with
                    // no zero uses all 32.
                    for (int j = 0; j < 32; j++)
                    {
                        char newChar = br.ReadChar();
                        if (newChar == 0x00)
                        {
                            br.BaseStream.Position += 31 - j;
                            break;
                        }
                        name += newChar;
                    }
                    // Codes under 32 store i as an int and the rest store it as an Int16. For any
                    // i under 32768 both give the same four bytes, for example 5 gives 05 00 00
                    // 00.
                    if (type < 32)
                        Items.Add(new dropdownValue(name, i));
                    else
                        Items.Add(new dropdownValue(name, (Int16)i));
                    // Completes the record. For type 14: 4 skipped + 32 name + (56 - 32 - 4) = 20
                    // skipped, which is 56 bytes per record.
                    br.BaseStream.Position += byteOffset - 32 - ignoreOffset;
                }
            }
                //==============Tag Reference=================
            else if (type > 31 && type < 42)
            {
                // Scans every tag and matches on its type code. Codes 37, 39 and 40 have no test,
                // so their list stays empty. Each item stores the tag index i.
                for (int i = 0; i < map.MetaInfo.Ident.Length; i++)
                {
                        //search for "snd!" and "ssce"(sound scenery)
                    if (type == 32)
                    {
                        if (map.MetaInfo.TagType[i] == "snd!" || map.MetaInfo.TagType[i] == "ssce")
                        {
                            // Skips the later type tests for a tag already added.
                            Items.Add(new dropdownValue(map.FileNames.Name[i], i)); continue;
                        }
                    }
                        //search for "effe"(special effects)
                    if (type == 33)
                    {
                        if (map.MetaInfo.TagType[i] == "effe")
                            Items.Add(new dropdownValue(map.FileNames.Name[i], i));
                    }
                        //search for "jpt!"(damage effects)
                    else if (type == 34)
                    {
                        if (map.MetaInfo.TagType[i] == "jpt!")
                            Items.Add(new dropdownValue(map.FileNames.Name[i], i));
                    }
                        //search for "lsnd"(looping sound)
                    else if (type == 35)
                    {
                        if (map.MetaInfo.TagType[i] == "lsnd")
                            Items.Add(new dropdownValue(map.FileNames.Name[i], i));
                    }
                        //search for "jmad"(animation graph)
                    else if (type == 36)
                    {
                        if (map.MetaInfo.TagType[i] == "jmad")
                            Items.Add(new dropdownValue(map.FileNames.Name[i], i));
                    }
                        //search for "bipd"(biped definition) and "weap"(weapon)
                    else if (type == 38)
                    {
                        // A weapon is added with ".weapon" after its name so it can be told apart
                        // from bipeds in the same list.
                        if (map.MetaInfo.TagType[i] == "bipd")
                            Items.Add(new dropdownValue(map.FileNames.Name[i], i));
                        else if (map.MetaInfo.TagType[i] == "weap")
                            Items.Add(new dropdownValue(map.FileNames.Name[i] + ".weapon", i));
                    }
                        //search for "mode"(model) and "sbsp"
                    else if (type == 41)
                    {
                        if (map.MetaInfo.TagType[i] == "mode" || map.MetaInfo.TagType[i] == "sbsp")
                            Items.Add(new dropdownValue(map.FileNames.Name[i], i));
                    }
                }
            }
                //==============String ID=================
            else if (type == 9)
            {
                // The names come from ScriptListForm.stringTable, and each value is four zero
                // bytes.
                for (int i = 0; i < ScriptListForm.stringTable.Length; i++)
                    Items.Add(new dropdownValue(ScriptListForm.stringTable[i]));
            }
                //==============Script=================
            else if (type == 10 || type == 21)
            {
                for (int i = 0; i < ScriptListForm.scripts.Length; i++)
                {
                    // Code 21 lists scripts whose Type is 5, and code 10 lists those whose Type is
                    // 1 or 3. Each item stores EntryNumber.
                    if (type == 21 && ScriptListForm.scripts[i].Type == 5 ||
                        type == 10 && (ScriptListForm.scripts[i].Type == 1 ||
                        ScriptListForm.scripts[i].Type == 3))
                        Items.Add(new dropdownValue(ScriptListForm.scripts[i].Name, ScriptListForm.scripts[i].EntryNumber));
                }
            }
                //==============String ID=================
            else if (type == 11)
            {
                for (int i = 0; i < map.Strings.Name.Length; i++)
                {
                    dropdownValue temp = new dropdownValue(map.Strings.Name[i]);
                    // The first two bytes hold the string's index as an Int16.
                    BitConverter.GetBytes((Int16)i).CopyTo(temp.hex, 0);
                    // The fourth byte holds the string's length cut to a byte, and the third byte
                    // stays zero. For example, index 300 with length 12 gives 2C 01 00 0C.
                    temp.hex[3] = (byte)map.Strings.Length[i];
                    Items.Add(temp);
                }
            }
                //==============Squad Actor Variant=================
            else if (type == 19)
            {
                // Two fixed choices come first. Map entries, squads and their variants follow, and
                // the last byte tells the three kinds apart: 0x40, 0 and 0xC0.
                Items.Add(new dropdownValue("ai_current_actor", 14, 0x83, 0xFF, 0xFF));
                Items.Add(new dropdownValue("ai_current_squad", 13, 0x83, 0xFF, 0xFF));
                meta.ReadMetaFromMap(3, 0, false);
                br.BaseStream.Position = meta.offset + 0x158;
                // A count and a pointer at offset 0x158 of tag 3 give the first list, which is
                // read as consecutive records.
                int total = br.ReadInt32();
                try
                {
                    br.BaseStream.Position = br.ReadUInt32() - map.SecondaryMagic;
                }
                catch { }
                for (int i = 0; i < total; i++)
                {
                    string name = "";
                    for (int j = 0; j < 32; j++)
                    {
                        char newChar = br.ReadChar();
                        if (newChar == 0x00)
                        {
                            // A zero char at step j leaves 35 - j positions to skip, so each
                            // record spans 36.
                            br.BaseStream.Position += 35 - j;
                            break;
                        }
                        name += newChar;
                    }
                    // The record index goes in the first byte and 0x40 in the last.
                    Items.Add(new dropdownValue(name, (byte)i, 0, 0, 0x40));
                }
                // Seeks back into the meta for the second block, because the record loop has moved
                // the reader away.
                br.BaseStream.Position = meta.offset + 0x160;
                total = br.ReadInt32();
                long squadStart = br.ReadUInt32() - map.SecondaryMagic;
                try
                {
                    br.BaseStream.Position = squadStart;
                }
                catch
                {
                    MessageBox.Show("There are no ai squads in this map.");
                }
                for (int i = 0; i < total; i++)
                {
                    // Each squad is reached from squadStart in 0x74 (116) byte steps, so the
                    // variant reads inside the loop do not upset the next squad's position.
                    br.BaseStream.Position = squadStart + i * 0x74;
                    string name = "";
                    for (int j = 0; j < 32; j++)
                    {
                        char newChar = br.ReadChar();
                        if (newChar == 0x00)
                        {
                            br.BaseStream.Position += 31 - j;
                            break;
                        }
                        name += newChar;
                    }
                    Items.Add(new dropdownValue(name, (byte)i, 0, 0, 0));
                    // After the 32-byte name, a 40-byte skip reaches the variant count at record
                    // offset 72, followed by its pointer.
                    br.BaseStream.Position += 40;
                    int variantCount = br.ReadInt32();
                    // The pointer is read and followed only when the count is above zero.
                    if (variantCount > 0)
                    {
                        br.BaseStream.Position = br.ReadUInt32() - map.SecondaryMagic;
                    }
                    for (int j = 0; j < variantCount; j++)
                    {
                        // Each variant starts with a 2-byte string index, read into the low bytes
                        // the same way as in the sound and effect list.
                        byte[] toInt32 = new Byte[4];
                        for (int k = 0; k < 2; k++)
                        {
                            toInt32[k] = br.ReadByte();
                        }
                        int index = BitConverter.ToInt32(toInt32, 0);
                        // Indexes past the string table are skipped, so no name is added for them.
                        if (index < map.Strings.Name.Length)
                            Items.Add(new dropdownValue(name + "/" + map.Strings.Name[index], (byte)j, 0, (byte)i, 0xC0));
                        // 2 bytes read + 98 skipped = 100 bytes per variant.
                        br.BaseStream.Position += 98;
                    }
                }
            }
                //==============Tag Names=================
            else if (type == 26)
            {
                // A count and a pointer at offset 0x210 of tag 3. Each record is 20 bytes, then a
                // 4-byte ident, then 44 more bytes: 68 in all.
                meta.ReadMetaFromMap(3, 0, false);
                br.BaseStream.Position = meta.offset + 0x210;
                int total = br.ReadInt32();
                try
                {
                    br.BaseStream.Position = br.ReadUInt32() - map.SecondaryMagic;
                }
                catch
                {
                    MessageBox.Show("There are no " + ScriptTools.valueType.types[type] + " in this map.");
                }
                for (int i = 0; i < total; i++)
                {
                    br.BaseStream.Position += 20;
                    int ident = br.ReadInt32();
                    // Finds the tag whose Ident equals the record's ident. A record with no match
                    // adds nothing.
                    for (int j = 0; j < map.MetaInfo.Ident.Length; j++)
                    {
                        if (map.MetaInfo.Ident[j] == ident)
                        {
                            // Shows only the last path part. For example, a\b\c shows as c, and
                            // the item stores the ident itself.
                            string[] parts = map.FileNames.Name[j].Split('\\');
                            Items.Add(new dropdownValue(parts[parts.Length - 1], ident));
                            break;
                        }
                    }
                    br.BaseStream.Position += 44;
                }
            }
                //==============Positions=================
            else if (type == 28)
            {
                // The pointer at offset 0x1DC of tag 3 is followed once to reach a count and a
                // second pointer to the records.
                meta.ReadMetaFromMap(3, 0, false);
                br.BaseStream.Position = meta.offset + 0x1DC;
                br.BaseStream.Position = br.ReadUInt32() - map.SecondaryMagic;
                int total = br.ReadInt32();
                long start = br.ReadUInt32() - map.SecondaryMagic;
                try
                {
                    br.BaseStream.Position = start;
                }
                catch
                {
                    MessageBox.Show("There are no positions in this map.");
                }
                for (int i = 0; i < total; i++)
                {
                    // Positions are 48 bytes apart from start, set absolutely for each record
                    // because the sub-entry reads move the reader.
                    br.BaseStream.Position = start + i * 48;
                    string name = "";
                    for (int j = 0; j < 32; j++)
                    {
                        char newChar = br.ReadChar();
                        if (newChar == 0x00)
                        {
                            br.BaseStream.Position += 31 - j;
                            break;
                        }
                        name += newChar;
                    }
                    // A position stores its index in the first byte and 0xC0 in the last.
                    Items.Add(new dropdownValue(name, (byte)i, 0, 0, 0xC0));
                    // The count sits right after the 32-byte name. Its pointer is read and
                    // followed only when the count is above zero.
                    int subCount = br.ReadInt32();
                    if (subCount > 0)
                    {
                        br.BaseStream.Position = br.ReadUInt32() - map.SecondaryMagic;
                    }
                    for (int j = 0; j < subCount; j++)
                    {
                        string subName = "";
                        for (int k = 0; k < 32; k++)
                        {
                            char newChar = br.ReadChar();
                            if (newChar == 0x00)
                            {
                                br.BaseStream.Position += 31 - k;
                                break;
                            }
                            subName += newChar;
                        }
                        // A sub-entry stores its own index in the first byte and its parent's
                        // index in the third.
                        Items.Add(new dropdownValue(name + "/" + subName, (byte)j, 0, (byte)i, 0));
                        // A 32-byte name plus a 28-byte skip gives 60 bytes per sub-entry.
                        br.BaseStream.Position += 28;
                    }
                }
            }
                //==============Difficulty=================
            else if (type == 44)
            {
                // Fixed choices that store 0 to 3 as Int16 values in a list the user cannot type
                // into.
                Items.Add(new dropdownValue("easy", (Int16)0));
                Items.Add(new dropdownValue("normal", (Int16)1));
                Items.Add(new dropdownValue("heroic", (Int16)2));
                Items.Add(new dropdownValue("legendary", (Int16)3));
                DropDownStyle = ComboBoxStyle.DropDownList;
            }
                //==============Team=================
            else if (type == 45)
            {
                // Team values start at 1, not 0.
                Items.Add(new dropdownValue("player", (Int16)1));
                Items.Add(new dropdownValue("human", (Int16)2));
                Items.Add(new dropdownValue("covenant", (Int16)3));
                Items.Add(new dropdownValue("flood", (Int16)4));
                Items.Add(new dropdownValue("sentinel", (Int16)5));
                Items.Add(new dropdownValue("heretic", (Int16)6));
                Items.Add(new dropdownValue("prophet", (Int16)7));
                DropDownStyle = ComboBoxStyle.DropDownList;
            }
                //==============Ai State=================
            else if (type == 48)
            {
                Items.Add(new dropdownValue("destroyed", (Int16)4));
                DropDownStyle = ComboBoxStyle.DropDownList;
            }
            #endregion
            // valueType ends up equal to the loaded type. Callers that load a -2 or -3 list save
            // valueType before the call and restore it afterward.
            this.valueType = type;
            // Widens the box to 4 pixels per char of its longest choice. For example, a 60-char
            // name gives 240. The width never shrinks here.
            for (int i = 0; i < Items.Count; i++)
                if (Items[i].ToString().Length * 4 > this.Width)
                    this.Width = Items[i].ToString().Length * 4;
        }
        #endregion


        /// <summary>
        /// Changes the box to the dropped identity. Which branch runs depends on the old and new
        /// identity: blank or reference to command, command to blank, the same command again, blank
        /// to reference, reference to blank, or one command to another. All layout below assumes
        /// line times 25 pixels.
        /// </summary>
        public void makeCommand(int identity)
        {
            // Dropping the same blank or reference kind again does nothing.
            if (this.identity == identity && identity < 0) return;
            this.Width = 200;
            Panel decompileDisplay = (Panel)this.Parent;
                //save the scroll positions
            int x = decompileDisplay.HorizontalScroll.Value;
            int y = decompileDisplay.VerticalScroll.Value;
            // Scrolling is zeroed while boxes are created and moved, so Tops worked out from line
            // * 25 land on the unscrolled layout. The old offsets are restored at the end.
            decompileDisplay.HorizontalScroll.Value = 0;
            decompileDisplay.VerticalScroll.Value = 0;

                //if it's empty and a command will be added
            if (this.identity < 0 && identity >= 0)
            {
                // Kept so that declining a return-type mismatch can restore the box.
                int oldIdentity = this.identity, oldScriptNum = scriptNum;
                this.identity = identity;
                paramCount = 0;
                string name = "";

                // scriptNum can hold the entry just before the one to use, because the rebuild
                // branch sets it that way.
                int saveScriptNum = scriptNum;
                    //begin or begin_random, parameterless
                if (identity < 2)
                {
                    // begin and begin_random have no database entry and start with one void
                    // parameter.
                    paramCount = 1;
                    scriptNum = -1;
                    name = identity == 0 ? "begin" : "begin_random";
                    name += " - " + ScriptTools.valueType.types[this.valueType];
                }
                    //otherwise it should be a command with parameters
                else
                {
                    // Starts from the next entry if it has this identity, and otherwise searches
                    // the whole table. For example, if entries 10 and 11 share an identity and the
                    // box was on 10, dropping it again lands on 11 and a third drop goes back to
                    // 10.
                    if (ScriptDatabaseInfo.Entries[saveScriptNum + 1].Identity != identity)
                        saveScriptNum = -1;
                    for (int i = scriptNum + 1; i < ScriptDatabaseInfo.Entries.Count; i++)
                        if (ScriptDatabaseInfo.Entries[i].Identity == identity)
                        {
                            saveScriptNum = i;
                            break;
                        }
                    scriptNum = saveScriptNum;
                        //if the command return type doesn't match the specified
                    if (((Constructor)this.Parent.Parent.Parent.Parent).toDecompile < 0 &&
                        (this.valueType > 4) && (this.valueType != ScriptDatabaseInfo.Entries[saveScriptNum].ReturnType))
                    {
                            //try to find a different command with the correct return value
                        int match = saveScriptNum;
                        // Looks for an entry with the wanted return type among the entries with
                        // this identity that follow the chosen one. The search stops at the first
                        // entry with a different identity.
                        for (int i = saveScriptNum; i < ScriptDatabaseInfo.Entries.Count; i++)
                        {
                            if (ScriptDatabaseInfo.Entries[i].Identity != identity) break;
                            if (ScriptDatabaseInfo.Entries[i].ReturnType == this.valueType)
                            {
                                match = i; break;
                            }
                        }
                            //no match found... ask if they're okay with mismatch
                        if (match == saveScriptNum)
                        {
                            // No entry matched, so the user decides. Yes keeps the mismatched
                            // entry.
                            DialogResult d = MessageBox.Show("Return type does not match value.\nProceed anyway?", ""
                                , MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                            if (d == DialogResult.No)
                            {
                                // The slot stays as it was.
                                this.identity = oldIdentity;
                                scriptNum = oldScriptNum;
                                decompileDisplay.AutoScrollPosition = new Point(x, y);
                                return;
                            }
                        }
                        saveScriptNum = match;
                        scriptNum = saveScriptNum;
                    }
                    // Void or unset slots take the command's return type.
                    if (this.valueType < 5)
                        this.valueType = ScriptDatabaseInfo.Entries[saveScriptNum].ReturnType;

                    // Each parameter's type code comes from the entry's Parameters list in order.
                    paramCount = (ScriptDatabaseInfo.Entries[saveScriptNum]).Parameters.Count;
                    name = (ScriptDatabaseInfo.Entries[saveScriptNum]).Name + " - " + ScriptTools.valueType.types[this.valueType];
                }
                    //create ( and )
                this.openP = new Label();
                // "(" sits on the command's line and ")" sits one line below. The extra parameter
                // lines are added to ")" just below.
                openP.Text = "(";
                this.Parent.Controls.Add(openP);
                this.closeP = new Label();
                closeP.Text = ")";
                this.Parent.Controls.Add(closeP);
                openP.Top = this.Top;
                closeP.Top = this.Top + 25;
                // The labels already exist, so the setter moves the box one column right and puts
                // both labels in the column the box had.
                indent += 1;

                    //add constructboxes for the parameters
                ConstructBox parameter = null;
                this.closeP.Top += 25 * paramCount;
                Constructor frmConstructor = (Constructor)this.Parent.Parent.Parent.Parent;
                    //the script close
                foreach (Control c in decompileDisplay.Controls)
                {
                    if (c.GetType().Name == "ConstructBox")
                    {
                        ConstructBox cb = (ConstructBox)c;
                        if (cb.line > this.line) cb.line += paramCount + 1;
                        else if (cb.closeP != null && cb != this && cb.closeP.Top > this.Top)
                            cb.closeP.Top += (paramCount + 1) * 25;
                    }
                }
                // Runs after the shift so the new parameter boxes are not moved themselves. Each
                // box goes one column right of the command on the next free line.
                for (int i = 0; i < paramCount; i++)
                {
                    ConstructBox oldParam = parameter;
                    parameter = new ConstructBox(line + i + 1, indent + 1);
                    // begin parameters are blank void slots. A command's parameters take the
                    // entry's type codes.
                    if (identity < 2)
                        parameter.loadValues(4);
                    else
                        parameter.loadValues(ScriptDatabaseInfo.Entries[saveScriptNum].Parameters[i]);
                    // The first parameter becomes child and each later one becomes the sibling of
                    // the one before.
                    if (oldParam == null)
                        this.child = parameter;
                    else
                        oldParam.sibling = parameter;
                    this.Parent.Controls.Add(parameter);
                }
                // The script's closing label moves down by the same number of lines as the boxes
                // below.
                frmConstructor.scriptClose.Top += (25 * (paramCount + 1));

                    //finish it off
                this.Items.Clear();
                this.Items.Add(new dropdownValue(name));
                this.Text = name;
            }
                //turning it back into a blank
            else if (identity < 0 && this.identity >= 0)
            {
                // Turns a command back into a blank or reference. The box loses its labels and
                // moves back one column, and the labels are already null so the setter touches
                // nothing else.
                this.identity = identity;
                this.scriptNum = -1;
                this.Parent.Controls.Remove(openP);
                this.Parent.Controls.Remove(closeP);
                openP = null;
                closeP = null;
                indent -= 1;

                // The whole parameter chain is gathered before any box is unlinked, because the
                // loop below clears sibling links.
                ConstructBox oldParam = null;
                ConstructBox lastParam = null;
                List<ConstructBox> removed = new List<ConstructBox>();
                while (true)
                {
                    if (oldParam == null)
                        oldParam = child;
                    else
                        oldParam = oldParam.sibling;
                    if (oldParam == null)
                        break;
                    removed.Add(oldParam);
                }
                int oldParamCount = removed.Count;
                // Works from the last parameter to the first. Each one is blanked first so its own
                // nested parameters are removed and lines shifted, then it is dropped from the
                // panel.
                for (int i = removed.Count; i > 0; i--)
                {
                        //remove child nodes
                    removed[i - 1].makeCommand(-1);
                    this.Parent.Controls.Remove(removed[i - 1]);
                    removed[i - 1].sibling = null;
                    removed[i - 1] = null;
                }
                this.child = null;

                Constructor frmC = (Constructor)this.Parent.Parent.Parent.Parent;
                    //the script close
                foreach (Control c in decompileDisplay.Controls)
                {
                    if (c.GetType().Name == "ConstructBox")
                    {
                        ConstructBox cb = (ConstructBox)c;
                        // The removed parameters are no longer in the panel, so only the remaining
                        // boxes move. Lines below close up by the old count plus the ")" line.
                        if (cb.line > this.line) cb.line -= oldParamCount + 1;
                        else if (cb.closeP != null && cb != this && cb.closeP.Top > this.Top)
                        {
                            cb.closeP.Top -= (oldParamCount + 1) * 25;
                            // The last box in the panel's control order whose ")" is below this
                            // one is taken as the enclosing command.
                            lastParam = cb;
                        }
                    }
                }
                // The script's closing label moves up by the same number of lines.
                frmC.scriptClose.Top -= (25 * (oldParamCount + 1));
                    //if it's inside a command with parameters, make it adopt it's type
                if (lastParam != null && (lastParam.identity >= 2 || lastParam.identity < 0))
                {
                    // The enclosing command's parameters are walked in order to find this box's
                    // position, which gives the type the slot must hold.
                    int ls = lastParam.scriptNum;
                    for (int i = 0; i < ScriptDatabaseInfo.Entries[ls].Parameters.Count; i++)
                    {
                        if (i == 0)
                            oldParam = lastParam.child;
                        else
                            oldParam = oldParam.sibling;
                        if (oldParam == this)
                        {
                                //if it's empty, make it the blank parameter type
                            if (identity == -1)
                            {
                                // A blank gets the choices for that parameter type.
                                loadValues(ScriptDatabaseInfo.Entries[ls].Parameters[i]);
                                break;
                            }
                                //otherwise it should be a script - make it the parameter type
                            else
                            {
                                // The type is set before loading so the reference list is filtered
                                // by it, and set again after because loadValues overwrites it.
                                this.valueType = ScriptDatabaseInfo.Entries[ls].Parameters[i];
                                this.loadValues(identity);
                                this.valueType = ScriptDatabaseInfo.Entries[ls].Parameters[i];
                                break;
                            }
                        }
                    }
                }
                // A reference keeps the reference kind and lists the globals or scripts of the
                // slot's type.
                else if (identity < -1)
                {
                    // A reference outside any command keeps its own type across the reload.
                    int save = this.valueType;
                    this.loadValues(identity);
                    this.valueType = save;
                }
                else
                    this.loadValues(valueType);
                // Clears the placeholder that loadValues wrote.
                this.Text = "";


            }
                //add parameter
            else if (this.identity == identity)
            {
                // begin and begin_random grow by one blank void parameter on the line where ")"
                // sits. They always have a child, because they are created with one parameter.
                if (identity < 2)//add a begin(random) param if the command is begin/begin_random
                {
                    int line = this.closeP.Top / 25;
                    ConstructBox newParam = new ConstructBox(line, indent + 1);
                    newParam.loadValues(4);
                    ConstructBox lastParam = null;
                    while (true)
                    {
                        if (lastParam == null) lastParam = this.child;
                        else
                        {
                            if (lastParam.sibling == null) break;
                            lastParam = lastParam.sibling;
                        }
                    }
                    lastParam.sibling = newParam;
                    this.Parent.Controls.Add(newParam);
                    this.paramCount++;
                        //the script close
                    foreach (Control c in decompileDisplay.Controls)
                    {
                        if (c.GetType().Name == "ConstructBox")
                        {
                            ConstructBox cb = (ConstructBox)c;
                            // The new box sits exactly on the ")" line, so it is not moved. Only
                            // boxes strictly below move down a line, and enclosing commands that
                            // start above and close below push their ")" down by 25.
                            if (cb.Top > this.closeP.Top)
                                cb.line += 1;
                            else if (cb.closeP != null && cb != this && cb.Top < this.Top && cb.closeP.Top > this.Top)
                                cb.closeP.Top += 25;
                        }
                    }
                    this.closeP.Top += 25;
                    ((Constructor)this.Parent.Parent.Parent.Parent).scriptClose.Top += 25;
                }
                else//otherwise, load all the params again
                {
                    // Other commands are rebuilt. scriptNum is set to the current entry only when
                    // the next entry shares the identity, so the rebuild picks that next entry and
                    // otherwise starts from the first.
                    int s = this.scriptNum;
                    this.makeCommand(-1);
                    if (s + 1 < ScriptDatabaseInfo.Entries.Count && ScriptDatabaseInfo.Entries[s + 1].Identity == identity)
                        this.scriptNum = s;
                    else
                        this.scriptNum = -1;
                    // The first call left the box blank, so this call takes the blank-to-command
                    // path.
                    this.makeCommand(identity);
                }
            }
                //if it's empty and should be a global/script reference
            else if (this.identity < 0 && (identity == -2 || identity == -3))
            {
                // valueType is saved and restored so the reference list is filtered by the slot's
                // type and the slot keeps that type.
                this.identity = identity;
                int save = this.valueType;
                this.loadValues(identity);
                this.valueType = save;
            }
                //if a begin is turned blank
            else if (this.identity < -1 && identity == -1)
            {
                // loadValues does not touch identity, so the blank identity is set afterward.
                this.loadValues(valueType);
                this.identity = -1;
            }
                //otherwise, should be a change from one plugin to another
            else
            {
                // Reached when the box holds one command and gets a different one. It is blanked
                // first, which removes the old parameters, and then rebuilt.
                makeCommand(-1);
                makeCommand(identity);
            }

            // Restores the scroll offsets saved at the start.
            decompileDisplay.AutoScrollPosition = new Point(x, y);
            for (int i = 0; i < Items.Count; i++)
                if (Items[i].ToString().Length * 4 > this.Width)
                    this.Width = Items[i].ToString().Length * 4;
        }

        /// <summary>
        /// A command shows only its text. A blank or reference adds its type name in parentheses,
        /// for example "abc (" + types[5] + ")" when valueType is 5.
        /// </summary>
        public override string ToString()
        {
            if (identity >= 0)
                return this.Text;
            else
                return this.Text + " (" + ScriptTools.valueType.types[this.valueType] + ")";
        }

    }

    /// <summary>
    /// One dropdown choice: a shown name and four bytes of value. The four bytes start as zeros
    /// unless a constructor fills them.
    /// </summary>
    public class dropdownValue
    {
        public string name;
        public byte[] hex;

        public dropdownValue(string name)
        {
            hex = new byte[4];
            this.name = name;
        }
        /// <summary>
        /// The index takes all four bytes in BitConverter's byte order. On little-endian hardware
        /// 258 gives 02 01 00 00.
        /// </summary>
        public dropdownValue(string name, int index)
        {
            hex = new byte[4];
            BitConverter.GetBytes(index).CopyTo(hex, 0);
            this.name = name;
        }

        /// <summary>
        /// The index fills only the first two bytes, and the last two stay zero.
        /// </summary>
        public dropdownValue(string name, Int16 index)
        {
            hex = new byte[4];
            BitConverter.GetBytes(index).CopyTo(hex, 0);
            this.name = name;
        }

        /// <summary>
        /// The four given bytes are used as they are, in order.
        /// </summary>
        public dropdownValue(string name, byte a, byte b, byte c, byte d)
        {
            this.hex = new Byte[] { a, b, c, d };
            this.name = name;
        }

        /// <summary>
        /// The name is what the combo box shows and what the width checks measure.
        /// </summary>
        public override string ToString()
        {
            return name;
        }
    }
}
