/*
 * Reads script syntax records from the first loaded map and builds tables of function signatures
 * from them. syntaxChunk reads one 20-byte record through that map's shared BinaryReader and
 * decodes its value field by expression type and value type. It then follows offsets to read a
 * zero-terminated name or string, and for a function call it starts a scriptDBInfo holding the
 * call's identity and return type. scriptPointer links records by chunk number, valueType and
 * scriptType turn type codes into names by array index, and ConstructBoxInfo is a small dialog
 * listing the value type names. dbinfo and scriptDBInfo keep static, process-wide tables that grow
 * through their add methods and are written to log.txt and db.txt in the application folder by
 * their print methods.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ScriptTools
{
    /// <summary>
    /// Fixed-size dialog offering the named value types in cboTypes. cboTypes and btnOK are public
    /// so code outside the form can read the choice and respond to OK; only Cancel gets a handler
    /// here, and it closes the form.
    /// </summary>
    public class ConstructBoxInfo : Form
    {
        private System.ComponentModel.IContainer components;
        private Label lblInfo;
        public ComboBox cboTypes;
        private Button btnCancel;
        public Button btnOK;

        /// <summary>
        /// Releases the designer components only on an explicit dispose, then lets Form release its
        /// own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblInfo = new System.Windows.Forms.Label();
            this.cboTypes = new System.Windows.Forms.ComboBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblInfo
            // 
            this.lblInfo.AutoSize = true;
            this.lblInfo.Location = new System.Drawing.Point(45, 15);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(95, 13);
            this.lblInfo.TabIndex = 0;
            this.lblInfo.Text = "This box is of type:";
            // 
            // cboTypes
            // 
            this.cboTypes.FormattingEnabled = true;
            this.cboTypes.Location = new System.Drawing.Point(146, 12);
            this.cboTypes.Name = "cboTypes";
            this.cboTypes.Size = new System.Drawing.Size(96, 21);
            this.cboTypes.TabIndex = 1;
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(168, 46);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(97, 20);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(25, 46);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(97, 20);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // ConstructBoxInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(300, 87);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.cboTypes);
            this.Controls.Add(this.lblInfo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConstructBoxInfo";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Manual Cast...";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        /// <summary>
        /// Items follow valueType.types in order with every "unknown" entry skipped, so a combo
        /// index is not a type code: "script_command" (code 2) is item 0 and "bool" (code 5) is
        /// item 2.
        /// </summary>
        public ConstructBoxInfo()
        {
            InitializeComponent();
            for (int i = 0; i < valueType.types.Length; i++)
            {
                if (valueType.types[i] != "unknown")
                {
                    cboTypes.Items.Add(valueType.types[i]);
                }
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Selects by setting Text to the type's name, so no index mapping is needed. A code past
        /// the end of the table throws IndexOutOfRangeException, and a code whose name is "unknown"
        /// shows text that matches no item.
        /// </summary>
        public void loadValue(int type)
        {
            cboTypes.Text = valueType.types[type];
        }
    }
    /// <summary>
    /// Four parallel lists in which index i of each list describes one entry. addValue inserts into
    /// all four at the same index so they stay aligned, and nothing here clears them.
    /// </summary>
    public static class dbinfo
    {
        public static List<string> strings = new List<string>();
        public static List<int> types = new List<int>();
        public static List<int> identities = new List<int>();
        public static List<int[]> values = new List<int[]>();
        /// <summary>
        /// Keeps entries grouped by type, with the groups in descending type order and each group
        /// ordered by name as traced below.
        /// </summary>
        public static void addValue(string name, int type, int identity, int[] value)
        {
            if (types.Count == 0)
            {
                types.Add(type);
                strings.Add(name);
                identities.Add(identity);
                values.Add(value);
            }
            else
            {
                int index = types.IndexOf(type);
                int lastIndex = types.LastIndexOf(type);
                // A type with no group yet goes in before the first entry whose type is smaller.
                // For example, types [9,5] plus 6 stops at i=1 and gives [9,6,5], while adding 2
                // finds no smaller type and is appended.
                if (index == -1 || lastIndex == -1)
                {
                    for (int i = 0; i < types.Count; i++)
                    {
                        if (types[i] < type)
                        {
                            types.Insert(i, type);
                            values.Insert(i, value);
                            identities.Insert(i, identity);
                            strings.Insert(i, name);
                            return;
                        }
                    }
                    types.Add(type);
                    values.Add(value);
                    identities.Add(identity);
                    strings.Add(name);
                }
                else
                {
                    // A null name is stored as "!", which also keeps ToCharArray below from being
                    // called on null.
                    if (name == null)
                    {
                        name = "!";
                    }
                    // Checks the group's entries from its first to its last. The first differing
                    // character decides. If the new name is greater there, it is inserted at that
                    // position.
                    for (int i = index; i <= lastIndex; i++)
                    {
                        char[] str1 = strings[i].ToCharArray();
                        char[] str2 = name.ToCharArray();
                        // Only the common prefix is compared, so when one name is a prefix of the
                        // other ("ab" and "abc") neither test fires and the scan moves on. For
                        // example, adding "f" to a group ["m","d"] breaks at 'm', then finds 'f' >
                        // 'd' and gives ["m","f","d"].
                        int len = str1.Length > str2.Length ? str2.Length : str1.Length;
                        for (int j = 0; j < len; j++)
                        {
                            if (str2[j] > str1[j])
                            {
                                strings.Insert(i, name);
                                types.Insert(i, type);
                                identities.Insert(i, identity);
                                values.Insert(i, value);
                                return;
                            }
                            if (str2[j] < str1[j])
                            {
                                break;
                            }
                        }
                    }
                    // If no slot is chosen, the entry goes in just after the group's current last
                    // entry.
                    strings.Insert(lastIndex + 1, name);
                    types.Insert(lastIndex + 1, type);
                    identities.Insert(lastIndex + 1, identity);
                    values.Insert(lastIndex + 1, value);
                }
            }
        }
        /// <summary>
        /// Overwrites log.txt in the startup folder with one tab-separated line per entry: type,
        /// name, identity and value. Every value array needs at least four ints, or the indexing
        /// below throws.
        /// </summary>
        public static void print()
        {
            System.IO.StreamWriter file = System.IO.File.CreateText(Application.StartupPath + "\\log.txt");
            for (int i = 0; i < strings.Count; i++)
            {
                string valueStr = "";
                // The first four ints are written in uppercase hex with no padding, each followed
                // by a space: {255,0,16,1} gives "FF 0 10 1 ".
                for (int i2 = 0; i2 < 4; i2++) valueStr += values[i][i2].ToString("X") + " ";
                file.WriteLine(types[i] + "\t" + strings[i] + "\t" + identities[i] + "\t" + valueStr);
            }
            file.Close();
        }
    }
    public class scriptName
    {
        public string name;
        private int type;
        public int returnType;
        public uint expIndex;
        public int chunkNumber;
        public string typetext;

        /// <summary>
        /// The setter stores the code and refreshes typetext from scriptType.types. A code outside
        /// 0 to 5 throws IndexOutOfRangeException after type has already changed, leaving typetext
        /// at its old name.
        /// </summary>
        public int scriptType
        {
            get { return type; }
            set
            {
                type = value;
                // The class name is fully qualified because inside this class the bare name
                // scriptType means this property.
                typetext = ScriptTools.scriptType.types[type];
            }
        }
    }

    public class Global
    {
        public string name;
        public int type;
        public uint expIndex;
        public int chunkNumber;
    }

    /// <summary>
    /// Expression types of a syntax record, as ScriptExpression reads them.
    /// </summary>
    public enum syntaxType { SE_FUNCTION_CALL = 8, SE_STRING = 9, SE_SCRIPT_NAME = 10, SE_GLOBAL_REFERENCE = 13 }

    /// <summary>
    /// The value type codes that syntaxChunk reads itself, as in ScriptValueTypes.Names.
    /// </summary>
    public enum valueTypes { BOOL = 5, REAL = 6, STRING = 9 }

    /// <summary>
    /// One node of the script syntax data. Chunks link by number through sibling and valueChild,
    /// and which value field is filled depends on expType and valueType.
    /// </summary>
    public class syntaxChunk
    {
        public int parent;
        public List<int> children;
        public int chunkNumber;
        public uint expIndex;


        public int expType, valueType;
        public int identity;
        public scriptPointer sibling;
        public long stringPointer;

        public string scriptString;

        public bool valueBool;
        public byte valueByte;
        public int valueInt;
        public long valueLong;
        public float valueFloat;
        public scriptPointer valueChild;
        public byte[] valueHex;

        /// <summary>
        /// Inside this class the name dbinfo means this field, not the static class of the same
        /// name; it is set only for function calls.
        /// </summary>
        public scriptDBInfo dbinfo;

        /// <summary>
        /// Empty chunk built in code, with valueHex and children made non-null.
        /// </summary>
        public syntaxChunk()
        {
            valueHex = new byte[4];
            children = new List<int>();
        }
        /// <summary>
        /// Records are 20 bytes each, so chunk 3 starts at ScriptSyntaxDataStart + 60. Offsets 0 to
        /// 11 hold the 16-bit fields and two skipped bytes, offset 12 holds stringPointer, and the
        /// value field sits at 16.
        /// </summary>
        public syntaxChunk(int chunk)
        {
            // Uses the first loaded map's shared reader and moves its position, leaving it after
            // the last byte this constructor reads.
            System.IO.BinaryReader br = HaloMap.Maps.map[0].BR;
            br.BaseStream.Position = ScriptOffsetInfo.ScriptSyntaxDataStart + (chunk * 20);
            chunkNumber = chunk;
            expIndex = br.ReadUInt16();
            identity = br.ReadInt16();
            valueType = br.ReadInt16();
            expType = br.ReadInt16();
            // next is a signed 16-bit value; zero or a negative value means there is no sibling.
            int next = br.ReadInt16();
            if (next > 0) sibling = new scriptPointer(next); else sibling = null;
            br.BaseStream.Position += 2;
            stringPointer = br.ReadInt32();
            // For non-string expressions the value field is read as a 16-bit number, either kept
            // as valueInt or wrapped as a pointer to another chunk.
            if (expType != (int)syntaxType.SE_STRING)
            {
                switch (expType)
                {
                    case (int)syntaxType.SE_FUNCTION_CALL:
                        valueChild = new scriptPointer(br.ReadInt16());
                        break;
                    case (int)syntaxType.SE_SCRIPT_NAME:
                        // With valueType 2 ("script_command" in valueType.types) the value stays a
                        // number; otherwise it is taken as the chunk of the call's own node.
                        if (valueType != 2) valueChild = new scriptPointer(br.ReadInt16());
                        else valueInt = br.ReadInt16();
                        break;
                    default:
                        valueInt = br.ReadInt16();
                        break;
                }
            }
            else
            {
                // String expressions read the value field by value type: BOOL one byte, REAL a
                // 4-byte float, 8 a 4-byte int, 11 a 16-bit value, 12 four raw bytes, and STRING
                // nothing, because its text comes from the string table.
                switch (valueType)
                {
                    case (int)valueTypes.BOOL:
                        valueBool = br.ReadBoolean();
                        break;
                    case (int)valueTypes.REAL:
                        valueFloat = br.ReadSingle();
                        break;
                    case 8:
                        valueLong = br.ReadInt32();
                        break;
                    case 11:
                        valueInt = br.ReadInt16();
                        break;
                    case 12:
                        valueHex = new byte[4];
                        for (int i = 0; i < 4; i++)
                        {
                            valueHex[i] = br.ReadByte();
                        }
                        break;
                    case (int)valueTypes.STRING:
                        break;
                    default:
                        valueInt = br.ReadInt16();
                        break;
                }
            }
            // A negative stringPointer leaves scriptString null.
            if (expType == (int)syntaxType.SE_STRING && stringPointer >= 0)
            {
                scriptString = "";
                br.BaseStream.Position = ScriptOffsetInfo.ScriptStringTableStart + stringPointer;
                byte temp = 0;
                do
                {
                    temp = br.ReadByte();
                    if (temp == 0) break;
                    // Each byte becomes the char with the same code (0 to 255) through a
                    // little-endian byte pair. If the stream ends before a zero byte, BinaryReader
                    // throws EndOfStreamException.
                    scriptString += BitConverter.ToChar(new byte[] { temp, 0 }, 0);
                } while (temp != 0);
            }
            else if (expType == (int)syntaxType.SE_SCRIPT_NAME)
            {
                // A call's own node has no entry number in its value; its identity is the entry.
                br.BaseStream.Position = ScriptOffsetInfo.ScriptsOffset + ((valueChild != null ? identity : valueInt) * 40);
                byte temp = 0;
                do
                {
                    temp = br.ReadByte();
                    if (temp == 0) break;
                    scriptString += BitConverter.ToChar(new byte[] { temp, 0 }, 0);
                } while (temp != 0);
            }
            else if (expType == (int)syntaxType.SE_GLOBAL_REFERENCE)
            {
                // Global names sit in 40-byte entries, so valueInt 3 reads from GlobalsStart +
                // 120; a zero or negative valueInt reads from the string table at stringPointer
                // instead.
                if (valueInt > 0) br.BaseStream.Position = ScriptOffsetInfo.GlobalsStart + (valueInt * 40);
                else br.BaseStream.Position = ScriptOffsetInfo.ScriptStringTableStart + stringPointer;
                byte temp = 0;
                do
                {
                    temp = br.ReadByte();
                    if (temp == 0) break;
                    scriptString += BitConverter.ToChar(new byte[] { temp, 0 }, 0);
                } while (temp != 0);
            }

            // if its a function, create a new dbinfo structure
            if (expType == (int)syntaxType.SE_FUNCTION_CALL)
            {
                // The new entry carries only identity and return type; its parameters list starts
                // empty and its name stays null.
                dbinfo = new scriptDBInfo();
                dbinfo.identity = identity;
                dbinfo.returnType = valueType;
            }
        }
    }

    /// <summary>
    /// Reference to another chunk by number. followed starts false, and nothing here sets it.
    /// </summary>
    public class scriptPointer
    {
        public int chunkNumber;
        public uint expIndex;
        public bool followed;

        public scriptPointer(int chunk)
        {
            chunkNumber = chunk;
            // The result is wrapped into 0 to 65535. For example, chunk 0 gives 58227, and chunk
            // 8000 gives 66227 - 65536 = 691.
            expIndex = (uint)(58227 + chunk);
            if (expIndex >= 65536) expIndex -= 65536;
            followed = false;
        }
    }
    /// <summary>
    /// Maps value type codes to names by array index; typetoint does the reverse lookup.
    /// </summary>
    public static class valueType
    {
        /// <summary>
        /// Linear search returning the first match, so "unknown" gives 0; a name not in the table
        /// gives -1.
        /// </summary>
        public static int typetoint(string str)
        {
            for (int i = 0; i < types.Length; i++)
            {
                if (types[i] == str) return i;
            }
            return -1;
        }
        public static string[] types = new string[] { "unknown", "unknown", "script_command", "unknown",
        "void", "bool", "real", "short", "int", "string", "script", "stringid", 
        "vehicle_seat", "trigger_volume", "cutscene_flag","cutscene_camera", 
        "cutscene_title", "unknown","device_group", "ai", 
        "unknown", "command_script","ai_behavior", "ai_orders",
        "starting_profile", "unknown", "sbsp", "navpoint", 
        "location", "unknown", "unknown", "object_list", 
        "sound", "effe", "jpt!", "lsnd", "jmad", "unknown", 
        "ident", "unknown", "unknown", "mode", "unknown",
        "unknown", "difficulty", "ai_team", "unknown", "unknown", 
        "unknown", "unknown", "script_object", "script_unit", "script_vehicle", 
        "script_weapon", "script_device", "script_scenery", "script_object_instance"};
    }
    /// <summary>
    /// Script type codes 0 to 5 map to these six names by index.
    /// </summary>
    public static class scriptType
    {
        public static int typetoint(string str)
        {
            for (int i = 0; i < types.Length; i++)
            {
                if (types[i] == str) return i;
            }
            return -1;
        }
        public static string[] types = new string[] {
                "startup", "dormant", "continuous", "static", "stub", "command"
        };
    }
    /// <summary>
    /// One function signature: identity, return type, name and parameter type codes. The static
    /// info list holds the signatures collected through add.
    /// </summary>
    public class scriptDBInfo
    {
        public static List<scriptDBInfo> info = new List<scriptDBInfo>();
        public int identity;
        public int returnType;
        public string name;
        public List<int> parameters;

        /// <summary>
        /// Orders type codes. Code 31 is "object_list" and 0x32 (50) is "script_object" in
        /// valueType.types, so sorting [50,7,31,2] gives [2,7,50,31].
        /// </summary>
        public class typecompare : IComparer<int>
        {
            public int Compare(int x, int y)
            {
                // 31 compares greater than any other type, and 0x32 greater than any other but
                // 31; the rest compare by numeric value.
                switch (x)
                {
                    case 31: return y == 31 ? 0 : 1;
                    case 0x32: 
                        if (y == 0x32) return 0;
                        if (y == 31) { if (y > 0x32) return 1; return -1; }
                        return 1;
                    default:
                        if (y == 31 || y == 0x32) return -1;
                        if (x > y) return 1;
                        if (x < y) return -1;
                        return 0;
                }
            }
        }
        /// <summary>
        /// Orders nulls first, then by identity, return type (through typecompare), parameter
        /// count, and finally each parameter pair in turn. For example, two entries with identity 4
        /// and return 5 and parameters [6] and [6,8] sort shorter first.
        /// </summary>
        public class comparer : IComparer<scriptDBInfo>
        {
            public int Compare(scriptDBInfo info1, scriptDBInfo info2)
            {
                if (info1 == null && info2 == null) return 0;
                if (info1 == null && info2 != null) return -1;
                if (info1 != null && info2 == null) return 1;

                if (info1.identity > info2.identity) return 1;
                if (info1.identity < info2.identity) return -1;

                typecompare tr = new typecompare();

                int trr = tr.Compare(info1.returnType, info2.returnType);
                if (trr != 0) return trr;

                if (info1.parameters.Count > info2.parameters.Count) return 1;
                if (info1.parameters.Count < info2.parameters.Count) return -1;

                for (int i = 0; i < info1.parameters.Count; i++)
                {
                    trr = tr.Compare(info1.parameters[i], info2.parameters[i]);
                    if (trr != 0) return trr;
                }
                return 0;
            }
        }
        /// <summary>
        /// Skips an entry only when an existing one has the same identity, the same return type and
        /// the same parameters in the same order; otherwise it appends. Each call scans the whole
        /// list.
        /// </summary>
        public static void add(scriptDBInfo info)
        {
            for (int i = 0; i < scriptDBInfo.info.Count; i++)
            {
                if (scriptDBInfo.info[i].identity == info.identity
                    && scriptDBInfo.info[i].returnType == info.returnType
                    && scriptDBInfo.info[i].parameters.Count == info.parameters.Count)
                {
                    bool comp = true;
                    for (int j = 0; j < info.parameters.Count; j++)
                    {
                        if (scriptDBInfo.info[i].parameters[j] != info.parameters[j])
                        {
                            comp = false;
                            break;
                        }
                    }
                    if (comp) return;
                }
            }
            scriptDBInfo.info.Add(info);
        }
        public scriptDBInfo()
        {
            parameters = new List<int>();
        }
        /// <summary>
        /// Sorts info in place, so the list's order stays changed afterwards, then overwrites
        /// db.txt in the startup folder and ends it with a blank line.
        /// </summary>
        public static void print()
        {
            info.Sort(new scriptDBInfo.comparer());
            System.IO.StreamWriter file = System.IO.File.CreateText(Application.StartupPath + "\\db.txt");
            for (int i = 0; i < info.Count; i++)
            {
                string text = "";
                for (int j = 0; j < info[i].parameters.Count; j++)
                {
                    // Every parameter name is prefixed with a tab, so there are two tabs between
                    // the name and the first parameter: identity 12, return 5, name "x" and
                    // parameters [6,8] give "12\tbool\tx\t\treal\tint".
                    text += "\t" + valueType.types[info[i].parameters[j]];
                }
                file.WriteLine(info[i].identity + "\t" + valueType.types[info[i].returnType] + "\t" + info[i].name + "\t" + text);
            }
            file.WriteLine("");
            file.Close();
        }
    }
}
