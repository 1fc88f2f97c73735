/*
 * Shows every script global in a grid and writes edits back into the open map through map 0's
 * writer. On load, the Type column gets every type name except "unknown", and each row gets a
 * global's name, type and value text. When an edit ends, the row's Tag picks the global. Name and
 * type edits update the in-memory global and its 0x28-byte record. Value edits recompile the whole
 * declaration and write the new syntax nodes over the global's chunk.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using HaloMap;


namespace ScriptTools
{
    public partial class GlobalEditor : Form
    {
        public GlobalEditor()
        {
            InitializeComponent();
        }

        private void GlobalEditor_Load(object sender, EventArgs e)
        {
            for (int i = 0; i < valueType.types.Length; i++)
            {
                //add all of the types into the combobox
                if (valueType.types[i] != "unknown")
                    ((DataGridViewComboBoxColumn)globalGrid.Columns[1]).Items.Add(valueType.types[i]);
            }

            //create the number of globals
            globalGrid.Rows.Add(List.globals.Length);
            for (int i = 0; i < List.globals.Length; i++)
            {
                string decompiled = ScriptEditorForm.DecompileGlobal(List.globals[i]);
                // The value text starts after the third space. For "(global short x 5)" the spaces
                // are at 7, 13 and 15, so Substring(16, 18 - 15 - 2) gives "5", which drops the
                // closing bracket.
                int start = decompiled.IndexOf(' ');
                start = decompiled.IndexOf(' ', start + 1);
                start = decompiled.IndexOf(' ', start + 1);
                string value = decompiled.Substring(start + 1, decompiled.Length - start - 2);
                // Row i stands for List.globals[i], and keeps that number in its Tag for the edit
                // handler, since sorting the grid moves rows.
                globalGrid.Rows[i].SetValues(List.globals[i].Name, valueType.types[List.globals[i].Type], value);
                globalGrid.Rows[i].Tag = i;
            }
        }

        private void globalGrid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            DataGridViewCell cell;

            cell = globalGrid.Rows[e.RowIndex].Cells[e.ColumnIndex]; //get the cell
            int index = (int)globalGrid.Rows[e.RowIndex].Tag;

            BinaryWriter writer = Maps.map[0].BW;

            switch (cell.ColumnIndex)
            {
                case 0:
                    string name = cell.Value as string;
                    if (name == null)
                        name = "";
                    // The record keeps at most 32 name bytes. Shorter names are padded with zero
                    // bytes, and each char is written as a byte, so only its low 8 bits are
                    // stored.
                    if (name.Length > 32)
                        name = name.Substring(0, 32);
                    List.globals[index].Name = name;

                    writer.BaseStream.Position = ScriptOffsetInfo.GlobalsStart + index * 0x28;
                    for (int i = 0; i < 32; i++)
                    {
                        if (i >= name.Length)
                            writer.Write((byte)0);
                        else
                            writer.Write((byte)name[i]);
                    }
                    break;
                case 1:
                    string type = cell.Value as string;
                    int typeint = valueType.typetoint(type);
                    List.globals[index].Type = typeint;

                    // The type byte sits right after the 32 name bytes, at offset 0x20 of the
                    // record.
                    writer.BaseStream.Position = ScriptOffsetInfo.GlobalsStart + index * 0x28 + 0x20;
                    writer.Write((byte)typeint);
                    break;
                case 2:
                    // The declaration is rebuilt from the stored type and name, so the new value
                    // is compiled as the global's current type.
                    string input = "(global " + valueType.types[List.globals[index].Type] + " " + List.globals[index].Name + " " + (string)cell.Value + ")";
                    scriptInfo script = ScriptEditorForm.comp(input, List.globals[index].ChunkNumber);

                    // A null result from the compiler writes nothing, and the grid keeps the text
                    // that was typed.
                    if (script != null)
                    {
                        // The old tree runs up to the first free node after the global's chunk.
                        // A longer value may take the free nodes after it, but no node of another
                        // tree; else nothing is written.
                        BinaryReader reader = Maps.map[0].BR;
                        bool free = false;
                        // Each syntax node is 0x14 bytes, and a node whose first Int16 is zero
                        // counts as free. Nodes used, used, free, free pass this check. Used,
                        // free, used shows the message and stops.
                        for (int i = 0; i < script.syntax.Count / 0x14; i++)
                        {
                            reader.BaseStream.Position = ScriptOffsetInfo.ScriptSyntaxDataStart + (List.globals[index].ChunkNumber + i) * 0x14;
                            bool nodeFree = reader.ReadInt16() == 0;
                            if (free && !nodeFree)
                            {
                                MessageBox.Show("Not enough free chunks!");
                                return;
                            }
                            free |= nodeFree;
                        }
                        // The write starts at the global's first node and covers every byte of the
                        // new syntax.
                        writer.BaseStream.Position = ScriptOffsetInfo.ScriptSyntaxDataStart + List.globals[index].ChunkNumber * 0x14;
                        byte[] output = new byte[script.syntax.Count];
                        script.syntax.CopyTo(output);
                        writer.Write(output);
                    }

                    break;
            }
        }
    }
}
