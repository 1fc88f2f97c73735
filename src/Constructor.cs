using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace ScriptTools
{
    public partial class Constructor : Form
    {
        /// <summary>
        /// Selects how sortTree builds the tree: id and alpha give one flat level of entries, while
        /// ret groups the entries under one node per return type. treeSorter orders by text only
        /// for alpha.
        /// </summary>
        public enum sortType { id, alpha, ret };
        /// <summary>
        /// Static because treeSorter.Compare has no reference to a form and reads it directly, so
        /// every open Constructor shares one sort mode.
        /// </summary>
        public static sortType sort;
        public int scriptNumber;
        /// <summary>
        /// Index of the script to load into boxes on Load. The constructor sets -1, which means
        /// start with one empty box, so a caller must set it after construction and before the form
        /// loads.
        /// </summary>
        public int toDecompile;

        /// <summary>
        /// Comparer for TreeView.TreeViewNodeSorter; TreeView.Sort applies it at every level, so in
        /// ret mode both the group nodes and the entries under each group are ordered.
        /// </summary>
        public class treeSorter : System.Collections.IComparer
        {
            /// <summary>
            /// Returns a negative number when x belongs before y. For alpha, a node whose text
            /// begins with "(" goes first, with x tested before y, and the rest compare by text.
            /// For id and ret, both Names go through int.Parse, so "9" sorts before "10" where a
            /// text comparison would put it after; any non-integer Name would throw here.
            /// </summary>
            public int Compare(object x, object y)
            {
                TreeNode tx = (TreeNode)x;
                TreeNode ty = (TreeNode)y;
                if (Constructor.sort == sortType.alpha)
                {
                    // keep the entries that start with a "(" on top
                    if (tx.Text.StartsWith("("))
                        return -1;
                    if (ty.Text.StartsWith("("))
                        return 1;
                    // String.Compare with no options uses the current culture's rules, not raw
                    // character codes.
                    return String.Compare(tx.Text, ty.Text);
                }
                else
                {
                    // otherwise, just sort by ID
                    if (int.Parse(tx.Name) > int.Parse(ty.Name))
                        return 1;
                    if (int.Parse(tx.Name) < int.Parse(ty.Name))
                        return -1;
                    return 0;
                }
            }
        }

        /// <summary>
        /// InitializeComponent must run first because it creates every control the rest of the
        /// class touches.
        /// </summary>
        public Constructor()
        {
            InitializeComponent();
            toDecompile = -1;
        }

        /// <summary>
        /// Resets the sort to id, matching the Identity item the designer starts checked, and fills
        /// the tree before any box is created.
        /// </summary>
        private void Constructor_Load(object sender, EventArgs e)
        {
            sort = sortType.id;
            scriptTree.TreeViewNodeSorter = new treeSorter();
            sortTree();
            if (toDecompile >= 0)
                decompile(toDecompile);
            else
            {
                ConstructBox constructor = new ConstructBox(2, 1);
                constructor.loadValues((int)ConstructBox.valueTypes._void);
                scriptPanel.Controls.Add(constructor);
            }
        }

        /// <summary>
        /// Rebuilds the tree from scratch on every call, so it also serves as the refresh after a
        /// sort change. The sorter is detached while nodes are added and put back before one
        /// explicit Sort.
        /// </summary>
        public void sortTree()
        {
            scriptTree.Nodes.Clear();
            scriptTree.TreeViewNodeSorter = null;

            // The Names of these fixed nodes are the identities that constructBox_DragDrop passes
            // to makeCommand and that compile switches on: -3 static script, -2 global, -1 value,
            // 0 begin, 1 begin_random.
            scriptTree.Nodes.Add("-3", "(STATIC)");
            scriptTree.Nodes.Add("-2", "(GLOBAL)");
            scriptTree.Nodes.Add("-1", "(VALUE)");
            scriptTree.Nodes.Add("0", "begin");
            scriptTree.Nodes.Add("1", "begin_random");

            for (int i = 0; i < ScriptDatabaseInfo.Entries.Count; i++)
            {
                if (sort == sortType.id || sort == sortType.alpha)
                {
                    // Entries are keyed by Identity, and the string indexer returns null when no
                    // node has that key. An entry whose identity is already a key, including 0 or
                    // 1 from the fixed nodes, is skipped, so the first entry with a given identity
                    // wins.
                    if (scriptTree.Nodes[ScriptDatabaseInfo.Entries[i].Identity.ToString()] == null)
                        scriptTree.Nodes.Add(ScriptDatabaseInfo.Entries[i].Identity.ToString(), ScriptDatabaseInfo.Entries[i].Name);
                }
                else if (sort == sortType.ret)
                {
                    // In ret mode, the first entry seen with a given return type creates a group
                    // node keyed by the type number and labelled from valueType.types. The entry
                    // is then added under that group, with the same duplicate-identity check the
                    // flat modes use.
                    if (scriptTree.Nodes[ScriptDatabaseInfo.Entries[i].ReturnType.ToString()] == null)
                        scriptTree.Nodes.Add(ScriptDatabaseInfo.Entries[i].ReturnType.ToString(), valueType.types[ScriptDatabaseInfo.Entries[i].ReturnType]);
                    if (scriptTree.Nodes[ScriptDatabaseInfo.Entries[i].ReturnType.ToString()].Nodes[ScriptDatabaseInfo.Entries[i].Identity.ToString()] == null)
                        scriptTree.Nodes[ScriptDatabaseInfo.Entries[i].ReturnType.ToString()].Nodes.Add(ScriptDatabaseInfo.Entries[i].Identity.ToString(), ScriptDatabaseInfo.Entries[i].Name);
                }
            }

            // Sort orders the nodes at every level using treeSorter and the current static sort
            // mode.
            scriptTree.TreeViewNodeSorter = new treeSorter();
            scriptTree.Sort();
        }

        /// <summary>
        /// Rebuilds boxes from a stored script by walking its chunks with an explicit stack instead
        /// of recursion. A call or script-name chunk points through valueChild to a name chunk with
        /// valueType 2, and that name chunk's sibling chain holds the arguments. cycleList holds
        /// indexes into chunkList and boxList for the calls whose argument lists are still open.
        /// When a chunk has no sibling, the walk returns to the innermost open call, pops it, and
        /// continues with that call's own sibling.
        /// </summary>
        public void decompile(int number)
        {
            scriptNumber = number;

            // Name and type are shown in the header controls, which compile later reads back into
            // the header bytes.
            Script s = ScriptListForm.scripts[number];
            scriptType.Text = ScriptTypes.Names[s.Type];
            scriptName.Text = s.Name;

            // The root box is added to the panel before any other box, which compile relies on
            // when it takes the first ConstructBox in scriptPanel as its starting point.
            syntaxChunk syntax = new syntaxChunk(s.ChunkNumber);
            ConstructBox constructor = new ConstructBox(2, 1);
            scriptPanel.Controls.Add(constructor);

            // Rows are 25 pixels apart: a new box gets line Top / 25 plus an offset, and every
            // shift below moves controls by 25 pixels.
            int nextLine = 2;
            int nextIndent = 1;

            // create dummy lists
            List<syntaxChunk> chunkList = new List<syntaxChunk>();
            // chunkList and boxList grow together, one entry per call, literal or global visited,
            // so one index names matching entries in both; cycleList stores such indexes.
            List<ConstructBox> boxList = new List<ConstructBox>();
            List<int> cycleList = new List<int>();

            while (true)
            {
                // A valueType of 2 marks the name chunk reached through a call's valueChild. If it
                // has a sibling, that sibling is the call's first argument, placed in the child
                // box that makeCommand gave the call. With no sibling the call has no arguments,
                // and control goes straight back to the call.
                if (syntax.valueType == 2)
                {
                    if (syntax.sibling != null)
                    {
                        syntax = new syntaxChunk(syntax.sibling.chunkNumber);
                        constructor = constructor.child;
                    }
                    else
                    {
                        // Going back to the call re-enters the call branch, which finds
                        // valueChild.followed already set and moves on.
                        syntax = chunkList[cycleList[cycleList.Count - 1]];
                        constructor = boxList[cycleList[cycleList.Count - 1]];
                    }
                }
                // A missing child or sibling box ends the walk, leaving the boxes built so far.
                if (constructor == null)
                    return;

                if (syntax.expType == (int)syntaxType.SE_FUNCTION_CALL || syntax.expType == (int)syntaxType.SE_SCRIPT_NAME) // call/StartupScript
                {
                    // followed is set on the call's valueChild before descending, and chunkList
                    // holds that same syntaxChunk object. So on the return visit this is true: the
                    // call is finished, it is popped, and the walk moves to its sibling.
                    if (syntax.valueChild.followed)
                    {
                        cycleList.RemoveAt(cycleList.Count - 1);
                        if (syntax.sibling != null)
                        {
                            syntax = new syntaxChunk(syntax.sibling.chunkNumber);
                            if (constructor.sibling != null)
                                constructor = constructor.sibling;
                            else
                            { // need to add a sibling
                                if (constructor.closeP != null)
                                    nextLine = constructor.closeP.Top / 25 + 1;
                                else
                                    nextLine = constructor.Top / 25 + 1;
                                nextIndent = constructor.indent - 1;
                                if (syntax.expType == (int)syntaxType.SE_SCRIPT_NAME)
                                    nextIndent++;
                                constructor.sibling = new ConstructBox(nextLine, nextIndent);
                                constructor = constructor.sibling;
                                // Every box below the insertion row moves down one line. Any box
                                // whose open paren is above the new box and whose close paren is
                                // at or below it has that close paren pushed down 25 pixels.
                                foreach (Control c in scriptPanel.Controls)
                                    // move the ones to that are below the new box
                                    if (c.GetType().Name == "ConstructBox")
                                    {
                                        ConstructBox cc = (ConstructBox)c;
                                        if (cc.line > constructor.line)
                                            cc.line += 1;
                                        else if (cc.closeP != null)
                                            if (cc.openP.Top < constructor.Top && cc.closeP.Top >= constructor.Top)
                                                cc.closeP.Top += 25;
                                    }
                                // move close paren
                                scriptClose.Top += 25;

                                // Added only after the shifting loop, so the loop never moves the
                                // new box itself.
                                scriptPanel.Controls.Add(constructor);
                            }
                        }
                        else
                        {
                            // After the last sibling at the outermost level the walk is complete;
                            // otherwise it resumes at the innermost open call.
                            if (cycleList.Count == 0)
                                return;
                            syntax = chunkList[cycleList[cycleList.Count - 1]];
                            constructor = boxList[cycleList[cycleList.Count - 1]];
                        }
                    }
                    else
                    {
                        // The value type is set before makeCommand. makeCommand receives the
                        // chunk's identity, or -3 for a script-name chunk, whose text comes from
                        // the name chunk.
                        constructor.valueType = syntax.valueType;

                        // set constructor type
                        if (syntax.expType == (int)syntaxType.SE_FUNCTION_CALL)
                            constructor.makeCommand(syntax.identity);
                        else
                        {
                            constructor.makeCommand(-3);
                            syntaxChunk body = new syntaxChunk(syntax.valueChild.chunkNumber);

                            constructor.Text = body.scriptString;
                        }
                        // Pushes this call: cycleList receives the index the call is about to
                        // occupy in chunkList and boxList. followed is then set, so the return
                        // visit takes the branch above, and the walk descends to the name chunk.
                        cycleList.Add(chunkList.Count);
                        chunkList.Add(syntax);
                        boxList.Add(constructor);
                        syntax.valueChild.followed = true;
                        syntax = new syntaxChunk(syntax.valueChild.chunkNumber);
                    }
                }
                else if (syntax.expType == (int)syntaxType.SE_STRING)
                {
                    // Literal chunk: the box is loaded with the value list for its type and shows
                    // the matching field; any type not listed falls back to the chunk's string.
                    constructor.loadValues(syntax.valueType);
                    switch (syntax.valueType)
                    {
                        case (int)ConstructBox.valueTypes._boolean:
                            constructor.Text = syntax.valueBool.ToString();
                            break;
                        case (int)ConstructBox.valueTypes._real:
                            constructor.Text = syntax.valueFloat.ToString();
                            break;
                        case (int)ConstructBox.valueTypes._short:
                            constructor.Text = syntax.valueInt.ToString();
                            break;
                        case (int)ConstructBox.valueTypes._long:
                            constructor.Text = syntax.valueLong.ToString();
                            break;
                        default:
                            constructor.Text = syntax.scriptString;
                            break;
                    }
                    // Literals are recorded in chunkList and boxList but never pushed onto
                    // cycleList, since they have no argument list to return from.
                    chunkList.Add(syntax);
                    boxList.Add(constructor);

                    if (syntax.sibling != null)
                    {
                        syntax = new syntaxChunk(syntax.sibling.chunkNumber);
                        if (constructor.sibling != null)
                            constructor = constructor.sibling;
                        else
                        { // need to add a sibling
                            // Unlike the call branch, a box with a closing paren places its
                            // sibling on the paren's own row (closeP.Top / 25 with no +1), and the
                            // indent stays equal to this box's indent.
                            if (constructor.closeP != null)
                                nextLine = constructor.closeP.Top / 25;
                            else
                                nextLine = constructor.Top / 25 + 1;
                            nextIndent = constructor.indent;

                            constructor.sibling = new ConstructBox(nextLine, nextIndent);
                            constructor = constructor.sibling;
                            foreach (Control c in scriptPanel.Controls)
                                // move the ones to that are below the new box
                                if (c.GetType().Name == "ConstructBox")
                                {
                                    ConstructBox cc = (ConstructBox)c;
                                    if (cc.line > constructor.line)
                                        cc.line += 1;
                                    else if (cc.closeP != null)
                                        if (cc.openP.Top < constructor.Top && cc.closeP.Top >= constructor.Top)
                                            cc.closeP.Top += 25;
                                }
                            // move close paren
                            scriptClose.Top += 25;

                            scriptPanel.Controls.Add(constructor);
                        }
                    }
                    else
                    {
                        // Last item of an argument list: control returns to the innermost open
                        // call without popping it, and the call branch pops it on the next pass.
                        // With no open call left, the walk is complete.
                        if (cycleList.Count == 0)
                            return;
                        syntax = chunkList[cycleList[cycleList.Count - 1]];
                        constructor = boxList[cycleList[cycleList.Count - 1]];
                    }
                }
                else if (syntax.expType == (int)syntaxType.SE_GLOBAL_REFERENCE)  // parameter/global
                {
                    // check for an AI parameter
                    if ((syntax.valueType == (int)ConstructBox.valueTypes._short
                    || syntax.valueType == (int)ConstructBox.valueTypes._aitype
                    || syntax.valueType == (int)ConstructBox.valueTypes._secondaryaitype)
                    && syntax.scriptString.StartsWith("ai_"))
                    {
                        // An ai_ name with one of these three types becomes a value box showing
                        // that text. This is the reverse of compile, which writes a selected value
                        // beginning with ai_ as a global reference.
                        constructor.loadValues(syntax.valueType);
                        constructor.Text = syntax.scriptString;
                    }
                    else
                    {
                        // The box becomes a global reference of the node's type, as a drop of
                        // (GLOBAL) makes it.
                        constructor.valueType = syntax.valueType;
                        constructor.makeCommand(-2);
                        constructor.Text = syntax.scriptString;
                    }
                    chunkList.Add(syntax);
                    boxList.Add(constructor);

                    if (syntax.sibling != null)
                    {
                        syntax = new syntaxChunk(syntax.sibling.chunkNumber);
                        if (constructor.sibling != null)
                            constructor = constructor.sibling;
                        else
                        { // need to add a sibling
                            if (constructor.closeP != null)
                                nextLine = constructor.closeP.Top / 25;
                            else
                                nextLine = constructor.Top / 25 + 1;
                            // Same placement as for literals: the sibling goes on the close
                            // paren's row or the next row, at the same indent.
                            nextIndent = constructor.indent;

                            constructor.sibling = new ConstructBox(nextLine, nextIndent);
                            constructor = constructor.sibling;
                            foreach (Control c in scriptPanel.Controls)
                                // move the ones to that are below the new box
                                if (c.GetType().Name == "ConstructBox")
                                {
                                    ConstructBox cc = (ConstructBox)c;
                                    if (cc.line > constructor.line)
                                        cc.line += 1;
                                    else if (cc.closeP != null)
                                        if (cc.openP.Top < constructor.Top && cc.closeP.Top >= constructor.Top)
                                            cc.closeP.Top += 25;
                                }
                            // move close paren
                            scriptClose.Top += 25;

                            scriptPanel.Controls.Add(constructor);
                        }
                    }
                    else
                    {
                        if (cycleList.Count == 0)
                            return;
                        syntax = chunkList[cycleList[cycleList.Count - 1]];
                        constructor = boxList[cycleList[cycleList.Count - 1]];
                    }
                }
            }
        }
        /// <summary>
        /// Turns the box tree into a scriptInfo: header bytes for name, type and first chunk, plus
        /// a flat list of 20-byte chunks. The first loop walks boxes depth-first, child before
        /// sibling. Each chunk's number is startChunk plus its position in chunkList, so every
        /// pointer can be computed before its target exists. Call boxes (identity 0 or above, or
        /// -3) make two chunks, the call and its name chunk; other boxes make one. Returns null
        /// after a message when the type or a value is invalid.
        /// </summary>
        public scriptInfo compile(int startChunk)
        {
            scriptInfo info = new scriptInfo();
            List<syntaxChunk> chunkList = new List<syntaxChunk>();
            List<ConstructBox> boxList = new List<ConstructBox>();

            info.type = type.Script;

            // set nick
            string name = scriptName.Text;
            // At most 32 characters are written, one byte each, and the cast keeps only the low 8
            // bits of each char. A shorter name leaves the rest of those 32 bytes as they already
            // are in header.
            for (int i = 0; i < name.Length && i < 32; i++)
                info.header[i] = (byte)name[i];
            // set type
            if (scriptType.SelectedIndex < 0)
            {
                MessageBox.Show("Invalid Script Type!");
                return null;
            }
            // Byte 32 is the position in the type dropdown, startup 0 through command 5, so the
            // item order decides the stored code.
            info.header[32] = (byte)scriptType.SelectedIndex;

            // Boxes entered by an earlier compile of this form are entered again.
            foreach (Control c in scriptPanel.Controls)
                if (c is ConstructBox)
                    ((ConstructBox)c).followed = false;

            // find possible constructors
            ConstructBox constructor = null;
            foreach (Control c in scriptPanel.Controls)
                if (c.GetType().Name == "ConstructBox")
                {
                    constructor = (ConstructBox)c;
                    break;
                }

            syntaxChunk syntax;

            // begin compiling
            while (true)
            {
                // Each pass builds the chunk for the current box. Its number is startChunk plus
                // the count already listed, which equals its final position because chunks are
                // only ever appended.
                syntax = new syntaxChunk();
                syntax.chunkNumber = startChunk + chunkList.Count;
                // Each chunk's index is 58227 plus its chunk number, wrapped at 65536. Chunk
                // 10000 gives 68227, which is stored as 2691. Only the low two bytes are ever
                // written.
                syntax.expIndex = (uint)(58227 + syntax.chunkNumber);
                if (syntax.expIndex >= 65536)
                    syntax.expIndex -= 65536;

                // selected is set only when a dropdown item is chosen; typed text leaves
                // SelectedIndex at -1.
                dropdownValue selected = null;
                if (constructor.SelectedIndex >= 0)
                    selected = (dropdownValue)constructor.Items[constructor.SelectedIndex];
                switch (constructor.identity)
                {
                    case -3:        // static script
                        syntax.expType = (int)syntaxType.SE_SCRIPT_NAME;
                        // The static script's identity is read as an Int16 from the first two
                        // bytes of the selected item's hex.
                        Int16 identity = BitConverter.ToInt16(selected.hex, 0);
                        syntax.identity = identity;
                        // valueChild points at the next chunk number, which is the name chunk
                        // built just below. The call chunk is listed now, so the name chunk lands
                        // directly after it.
                        syntax.valueChild = new scriptPointer(startChunk + chunkList.Count + 1);
                        syntax.valueType = constructor.valueType;
                        chunkList.Add(syntax);

                        syntax = new syntaxChunk();
                        syntax.chunkNumber = chunkList[chunkList.Count - 1].valueChild.chunkNumber;
                        syntax.expIndex = chunkList[chunkList.Count - 1].valueChild.expIndex;
                        syntax.expType = (int)syntaxType.SE_STRING;
                        syntax.valueType = 2;
                        syntax.identity = identity;
                        syntax.scriptString = constructor.Text;
                        syntax.stringPointer = ScriptEditorForm.getStringPointer(constructor.Text);
                        break;
                    case -2:        // global
                        syntax.expType = (int)syntaxType.SE_GLOBAL_REFERENCE;
                        syntax.valueType = constructor.valueType;
                        // For globals and values, the chunk's identity field holds the value type.
                        syntax.identity = constructor.valueType;
                        syntax.valueHex = selected.hex;
                        syntax.scriptString = constructor.Text;
                        syntax.stringPointer = ScriptEditorForm.getStringPointer(constructor.Text);
                        break;
                    case -1:        // value
                        syntax.expType = (int)syntaxType.SE_STRING;
                        syntax.valueType = constructor.valueType;
                        syntax.identity = constructor.valueType;
                        if (constructor.SelectedIndex >= 0)
                        {
                            syntax.valueHex = selected.hex;
                            syntax.scriptString = constructor.Text;
                            syntax.stringPointer = ScriptEditorForm.getStringPointer(constructor.Text);
                            if (constructor.Text.StartsWith("ai_"))     // autoconvert ai_ into parameters
                                syntax.expType = (int)syntaxType.SE_GLOBAL_REFERENCE;
                        }
                        else
                        {
                            try
                            {
                                switch (constructor.valueType)
                                {
                                    // A void box infers its type from the text, trying boolean,
                                    // Int16, Int32 and float in that order, and retypes both the
                                    // box and the chunk. On a little-endian machine, "true" gives
                                    // 01 FF FF FF and "5" gives 05 00 FF FF as a short. "70000"
                                    // fails Int16 and gives 70 11 01 00 as a long, and "1.5"
                                    // becomes a real.
                                    case (int)ConstructBox.valueTypes._void:
                                        bool b;
                                        if (Boolean.TryParse(constructor.Text, out b))
                                        {
                                            syntax.valueBool = b;
                                            byte[] convert = { 0, 255, 255, 255 };
                                            convert[0] = BitConverter.GetBytes(syntax.valueBool)[0];
                                            syntax.valueHex = convert;
                                            constructor.valueType = (int)ConstructBox.valueTypes._boolean;
                                            syntax.valueType = (int)ConstructBox.valueTypes._boolean;
                                        }
                                        else
                                        {
                                            Int16 s16;
                                            if (Int16.TryParse(constructor.Text, out s16))
                                            {
                                                syntax.valueInt = s16;
                                                syntax.valueHex = BitConverter.GetBytes((Int32)s16);
                                                syntax.valueHex[2] = 255;
                                                syntax.valueHex[3] = 255;
                                                constructor.valueType = (int)ConstructBox.valueTypes._short;
                                                syntax.valueType = (int)ConstructBox.valueTypes._short;
                                            }
                                            else
                                            {
                                                Int32 i32;
                                                if (Int32.TryParse(constructor.Text, out i32))
                                                {
                                                    syntax.valueInt = i32;
                                                    syntax.valueLong = syntax.valueInt;
                                                    syntax.valueHex = BitConverter.GetBytes(i32);
                                                    syntax.valueType = (int)ConstructBox.valueTypes._long;
                                                    constructor.valueType = (int)ConstructBox.valueTypes._long;
                                                }
                                                else
                                                {
                                                    float f;
                                                    if (float.TryParse(constructor.Text, out f))
                                                    {
                                                        syntax.valueFloat = f;
                                                        syntax.valueHex = BitConverter.GetBytes(f);
                                                        constructor.valueType = (int)ConstructBox.valueTypes._real;
                                                        syntax.valueType = (int)ConstructBox.valueTypes._real;
                                                    }
                                                    else
                                                    {
                                                        // Text that parses as none of these asks the user:
                                                        // No aborts the compile, and Yes continues without
                                                        // any value field set here.
                                                        DialogResult result = MessageBox.Show("Unknown void entry: " + constructor.Text + '\n' + "Continue compiling?", "Unknown", MessageBoxButtons.YesNo);
                                                        if (result == System.Windows.Forms.DialogResult.No)
                                                            return null;
                                                    }
                                                }
                                            }
                                        }
                                        break;
                                    case (int)ConstructBox.valueTypes._boolean:
                                        // Typed boxes parse strictly; a FormatException or
                                        // OverflowException from Parse lands in the catch below
                                        // and aborts the compile.
                                        syntax.valueBool = Boolean.Parse(constructor.Text);
                                        byte[] boolHex = { 0, 255, 255, 255 };
                                        boolHex[0] = BitConverter.GetBytes(syntax.valueBool)[0];
                                        syntax.valueHex = boolHex;
                                        break;
                                    case (int)ConstructBox.valueTypes._real:
                                        syntax.valueFloat = float.Parse(constructor.Text);
                                        syntax.valueHex = BitConverter.GetBytes(syntax.valueFloat);
                                        break;
                                    case (int)ConstructBox.valueTypes._short:
                                        // int.Parse accepts values beyond 16 bits, but only the
                                        // low two bytes are kept and the top two are forced to
                                        // 255, so "300" is stored as 2C 01 FF FF.
                                        syntax.valueInt = int.Parse(constructor.Text);
                                        syntax.valueHex = BitConverter.GetBytes(syntax.valueInt);
                                        syntax.valueHex[2] = 255;
                                        syntax.valueHex[3] = 255;
                                        break;
                                    case (int)ConstructBox.valueTypes._long:
                                        syntax.valueLong = long.Parse(constructor.Text);
                                        // The value field holds four bytes, so the long is cast to
                                        // Int32 before conversion.
                                        syntax.valueHex = BitConverter.GetBytes((Int32)syntax.valueLong);
                                        break;
                                    case (int)ConstructBox.valueTypes._string:
                                        // A string stores only the pointer from getStringPointer;
                                        // its value bytes are not set here.
                                        syntax.scriptString = constructor.Text;
                                        syntax.stringPointer = ScriptEditorForm.getStringPointer(constructor.Text);
                                        break;
                                    default:
                                        // Any other type must come from the dropdown, because its
                                        // bytes are taken from the selected item's hex.
                                        MessageBox.Show("Invalid entry: " + constructor.Text + '\n' + "Please select from the dropdown");
                                        return null;
                                }
                            }
                            catch
                            {
                                MessageBox.Show("Invalid entry: " + constructor.Text + '\n' + "Unable to parse number");
                                return null;
                            }
                        }
                        break;
                    default:        // scripts
                        // Any other identity is a command call, built like the static case: the
                        // call chunk first, then a name chunk whose string pointer refers to the
                        // command name.
                        syntax.expType = (int)syntaxType.SE_FUNCTION_CALL;
                        syntax.valueType = constructor.valueType;
                        syntax.identity = constructor.identity;
                        syntax.valueChild = new scriptPointer(startChunk + chunkList.Count + 1);
                        chunkList.Add(syntax);

                        syntax = new syntaxChunk();
                        syntax.chunkNumber = chunkList[chunkList.Count - 1].valueChild.chunkNumber;
                        syntax.expIndex = chunkList[chunkList.Count - 1].valueChild.expIndex;
                        syntax.expType = (int)syntaxType.SE_STRING;
                        syntax.valueType = 2;
                        syntax.identity = constructor.identity;
                        // Identities 0 and 1 are the fixed begin and begin_random nodes, which are
                        // named directly; others take their name from the database entry at the
                        // box's scriptNum.
                        if (constructor.identity < 2)
                        {
                            syntax.scriptString = (constructor.identity == 0) ? "begin" : "begin_random";
                            syntax.stringPointer = ScriptEditorForm.getStringPointer(syntax.scriptString);
                        }
                        else
                        {
                            syntax.scriptString = ScriptDatabaseInfo.Entries[constructor.scriptNum].Name;
                            syntax.stringPointer = ScriptEditorForm.getStringPointer(syntax.scriptString);
                        }
                        break;
                }
                // set links to next boxes
                boxList.Add(constructor);

                if (constructor.child != null)
                {
                    constructor = constructor.child;
                    syntax.sibling = new scriptPointer(syntax.chunkNumber + 1);
                }
                else if (constructor.sibling != null)
                {
                    // Marked so that the back-search below never follows this sibling a second
                    // time.
                    constructor.followed = true;
                    // A call box's sibling link belongs on its call chunk, which is already last
                    // in chunkList; the name chunk still held in syntax is appended later. Other
                    // boxes carry the link on their own chunk. The target is +1 because the
                    // sibling box is compiled next. A static script call (-3) is a call too.
                    if (constructor.identity >= 0 || constructor.identity == -3)
                        chunkList[chunkList.Count - 1].sibling = new scriptPointer(syntax.chunkNumber + 1);
                    else
                        syntax.sibling = new scriptPointer(syntax.chunkNumber + 1);
                    constructor = constructor.sibling;
                }
                else
                {
                    // With no child and no sibling, an argument list has ended. The walk goes back
                    // up to the nearest earlier box that still has an unfollowed sibling, and that
                    // sibling becomes the next box.
                    if (boxList.Count > 1)
                    {   // find another box to cycle from
                        int cycle = -1;
                        // A call box's call chunk is already in chunkList, one more to pass.
                        int index = (constructor.identity >= 0 || constructor.identity == -3) ? 3 : 2;
                        // i starts at 2 because boxList[Count - 1] is the current box. Example
                        // with startChunk 100: call box A with arguments B and C, and a sibling D
                        // of A. At C, chunkList holds A's call 100, A's name 101 and B 102. B's
                        // sibling is already followed, so index goes from 2 to 3. A's sibling D is
                        // unfollowed, so chunk 100 gets sibling 100 + 3 + 1 = 104, the number D
                        // receives after C takes 103.
                        for (int i = 2; i <= boxList.Count; i++)
                        {
                            if (boxList[boxList.Count - i].sibling != null && !boxList[boxList.Count - i].followed)
                            {
                                cycle = i;
                                boxList[boxList.Count - i].followed = true;
                                constructor = boxList[boxList.Count - i].sibling;
                                // The found box's chunk gets a sibling link to startChunk +
                                // chunkList.Count + 1. That is the chunk following the current
                                // syntax once it is appended below. The offset back to that chunk
                                // grows by two for each call box passed (call chunk plus name
                                // chunk, identity 0 or above, or -3) and by one for any other box.
                                chunkList[chunkList.Count - index].sibling = new scriptPointer(startChunk + chunkList.Count + 1);
                                break;
                            }
                            index += (boxList[boxList.Count - i].identity >= 0 || boxList[boxList.Count - i].identity == -3) ? 2 : 1;
                        }
                        // No unfollowed sibling remains above, so this is the last chunk. It is
                        // appended here because break skips the append at the bottom of the loop.
                        if (cycle < 0)    // the end
                        {
                            chunkList.Add(syntax);
                            break;
                        }
                    }
                    else // the end
                    {
                        chunkList.Add(syntax);
                        break;
                    }
                }
                // For a call box, this appends the name chunk right after its call chunk.
                chunkList.Add(syntax);
            }

            int position;
            // Packs each chunk into 20 bytes in BitConverter's byte order. Bytes 0–1 hold
            // expIndex, 2–3 identity, 4–5 valueType and 6–7 expType. Bytes 8–11 hold the sibling's
            // chunk number and index, 12–15 the string pointer, and 16–19 either the valueChild's
            // chunk number and index or the four value bytes. Only the low two bytes of each
            // two-byte field are written.
            for (position = 0; position < chunkList.Count; position++)
            {
                byte[] chunk = new byte[20];

                syntax = chunkList[position];
                byte[] index = BitConverter.GetBytes(syntax.expIndex);
                // Header bytes 36–39 hold the first chunk's number and index, the low two bytes of
                // each.
                if (position == 0)
                {
                    byte[] number = BitConverter.GetBytes(syntax.chunkNumber);
                    info.header[36] = number[0];
                    info.header[37] = number[1];
                    info.header[38] = index[0];
                    info.header[39] = index[1];
                }

                chunk[0] = index[0];
                chunk[1] = index[1];
                byte[] identity = BitConverter.GetBytes(syntax.identity);
                chunk[2] = identity[0];
                chunk[3] = identity[1];
                byte[] type = BitConverter.GetBytes(syntax.valueType);
                chunk[4] = type[0];
                chunk[5] = type[1];
                byte[] expType = BitConverter.GetBytes(syntax.expType);
                chunk[6] = expType[0];
                chunk[7] = expType[1];
                // A missing sibling is written as four 255 bytes.
                if (syntax.sibling == null)
                {
                    chunk[8] = 255;
                    chunk[9] = 255;
                    chunk[10] = 255;
                    chunk[11] = 255;
                }
                else
                {
                    byte[] siblingChunk = BitConverter.GetBytes(syntax.sibling.chunkNumber);
                    chunk[8] = siblingChunk[0];
                    chunk[9] = siblingChunk[1];
                    byte[] siblingIndex = BitConverter.GetBytes(syntax.sibling.expIndex);
                    chunk[10] = siblingIndex[0];
                    chunk[11] = siblingIndex[1];
                }

                byte[] scriptString = BitConverter.GetBytes(syntax.stringPointer);
                chunk[12] = scriptString[0];
                chunk[13] = scriptString[1];
                chunk[14] = scriptString[2];
                chunk[15] = scriptString[3];

                // Call and static chunks carry a valueChild, so their last four bytes are a
                // pointer; every other chunk writes valueHex here, so valueHex must hold at least
                // four bytes.
                if (syntax.valueChild != null)
                {
                    byte[] valueChunk = BitConverter.GetBytes(syntax.valueChild.chunkNumber);
                    chunk[16] = valueChunk[0];
                    chunk[17] = valueChunk[1];
                    byte[] valueIndex = BitConverter.GetBytes(syntax.valueChild.expIndex);
                    chunk[18] = valueIndex[0];
                    chunk[19] = valueIndex[1];
                }
                else
                {
                    chunk[16] = syntax.valueHex[0];
                    chunk[17] = syntax.valueHex[1];
                    chunk[18] = syntax.valueHex[2];
                    chunk[19] = syntax.valueHex[3];
                }

                for (int i = 0; i < 20; i++)
                    info.syntax.Add(chunk[i]);
            }

            return info;
        }

        /// <summary>
        /// Each of the three sort handlers leaves exactly one item checked, stores its mode in the
        /// shared static field and rebuilds the tree.
        /// </summary>
        private void identityToolStripMenuItem_Click(object sender, EventArgs e)
        {
            identityToolStripMenuItem.Checked = true;
            alphabeticalToolStripMenuItem.Checked = false;
            returnTypeToolStripMenuItem.Checked = false;
            sort = sortType.id;
            sortTree();
        }

        private void alphabeticalToolStripMenuItem_Click(object sender, EventArgs e)
        {
            identityToolStripMenuItem.Checked = false;
            alphabeticalToolStripMenuItem.Checked = true;
            returnTypeToolStripMenuItem.Checked = false;
            sort = sortType.alpha;
            sortTree();
        }

        private void returnTypeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            identityToolStripMenuItem.Checked = false;
            alphabeticalToolStripMenuItem.Checked = false;
            returnTypeToolStripMenuItem.Checked = true;
            sort = sortType.ret;
            sortTree();
        }

        /// <summary>
        /// Only a left-button drag starts; the node itself is the drag data, offered as a copy with
        /// scriptPanel as the source.
        /// </summary>
        private void scriptTree_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // Set the drag node and initiate the DragDrop 
            if (e.Button == MouseButtons.Left)
                scriptPanel.DoDragDrop(e.Item, DragDropEffects.Copy);
        }

        /// <summary>
        /// Accepts any drag over a box as a copy, without checking what the data is.
        /// </summary>
        public void constructBox_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Copy;
        }

        public void constructBox_DragDrop(object sender, DragEventArgs e)
        {
            // Reads the dragged TreeNode back by its type name and parses its Name as the
            // identity, using the keys set in sortTree. sender must be the ConstructBox that
            // received the drop.
            TreeNode node = (TreeNode)e.Data.GetData("System.Windows.Forms.TreeNode");
            int identity = int.Parse(node.Name);
            ConstructBox box = (ConstructBox)sender;
            box.makeCommand(identity);
        }

        private void compileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // getsize for the current scriptNumber returns at least three numbers. The first is
            // the start chunk, so the compiled chunks are numbered from there, and all three are
            // passed to writeScript with the compiled data.
            int[] size = ScriptEditorForm.getsize(scriptNumber);

            scriptInfo compiled = compile(size[0]);
            if (compiled == null)
            {
                // compile has already shown the specific reason; this reports only that nothing
                // was written.
                MessageBox.Show("Compile failed!", "Error!");
                return;
            }

            ScriptEditorForm.writeScript(scriptNumber, size[0], size[1], size[2], compiled);
            MessageBox.Show("Compile successful!");
        }
    }
}
