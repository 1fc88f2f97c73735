using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using HaloMap;

namespace ScriptTools
{
    public class ScriptGlobalEditorForm : Form
    {
        private IContainer components;

        private DataGridView globalGrid;

        private DataGridViewTextBoxColumn name;

        private DataGridViewComboBoxColumn Type;

        private DataGridViewTextBoxColumn Value;

        public ScriptGlobalEditorForm()
        {
            InitializeComponent();
        }

        private void GlobalEditor_Load(object sender, EventArgs e)
        {
            // Every type name except "unknown" becomes a choice in the Type column; case 1 turns
            // the chosen name back into an index with GetIndex.
            for (int i = 0; i < ScriptValueTypes.Names.Length; i++)
                if (ScriptValueTypes.Names[i] != "unknown")
                    ((DataGridViewComboBoxColumn)globalGrid.Columns[1]).Items.Add(ScriptValueTypes.Names[i]);
            globalGrid.Rows.Add(ScriptListForm.globals.Length);
            for (int i = 0; i < ScriptListForm.globals.Length; i++)
            {

                var fullString = ScriptEditorForm.DecompileGlobal(ScriptListForm.globals[i]);
                // The value is the text after the third space, minus the last character: for
                // "(global short x 5)" the third space is at index 15, so Substring(16, 18 - 15 -
                // 2) gives "5".
                var start = fullString.IndexOf(' ');
                start = fullString.IndexOf(' ', start + 1);
                start = fullString.IndexOf(' ', start + 1);
                var sourceCode = fullString.Substring(start + 1, fullString.Length - start - 2);

                globalGrid.Rows[i].SetValues(ScriptListForm.globals[i].Name, ScriptValueTypes.Names[ScriptListForm.globals[i].Type], sourceCode);
                // The row keeps its global's number for the edit handler, since sorting the grid
                // moves rows.
                globalGrid.Rows[i].Tag = i;
            }
        }

        private void globalGrid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            DataGridViewCell cell = globalGrid.Rows[e.RowIndex].Cells[e.ColumnIndex];
            int index = (int)globalGrid.Rows[e.RowIndex].Tag;
            // Each global's record is 40 bytes from GlobalsStart, so global 3 starts at
            // GlobalsStart + 120.
            BinaryWriter bw = Maps.map[0].BW;
            switch (cell.ColumnIndex)
            {
                case 0:
                    // The name field is 32 bytes; longer names are truncated, shorter ones are
                    // filled with zero bytes, and a cleared name is empty.
                    string s = cell.Value as string;
                    if (s == null)
                        s = "";
                    if (s.Length > 32)
                        s = s.Substring(0, 32);
                    ScriptListForm.globals[index].Name = s;
                    bw.BaseStream.Position = ScriptOffsetInfo.GlobalsStart + index * 40;
                    // Each character is cast to one byte, so exactly 32 name bytes are always
                    // written.
                    for (int j = 0; j < 32; j++)
                    {
                        if (j >= s.Length)
                        {
                            bw.Write((byte)0);
                        }
                        else
                            bw.Write((byte)s[j]);
                    }
                    break;
                case 1:
                    s = cell.Value as string;
                    int type = ScriptValueTypes.GetIndex(s);
                    ScriptListForm.globals[index].Type = type;
                    // The type is a single byte at 0x20, right after the 32-byte name.
                    bw.BaseStream.Position = ScriptOffsetInfo.GlobalsStart + index * 40 + 0x20;
                    bw.Write((byte)type);
                    break;
                case 2:
                    {
                        // The new value is compiled inside a full declaration with the global's
                        // current type and name; a null result leaves both file and memory as they
                        // were.
                        var info = ScriptEditorForm.comp("(global " + ScriptValueTypes.Names[ScriptListForm.globals[index].Type] + " " + ScriptListForm.globals[index].Name + " " + (string)cell.Value + ")", ScriptListForm.globals[index].ChunkNumber);
                        if (info == null)
                            break;
                        // The old tree runs up to the first free node after the global's chunk.
                        // A longer value may take the free nodes after it, but no node of another
                        // tree; else nothing is written.
                        BinaryReader br = Maps.map[0].BR;
                        bool free = false;
                        // Each node is 20 bytes, and a node whose first 16-bit value is zero
                        // counts as free; for example used, used, free passes, but used, free,
                        // used stops at the third node.
                        for (int i = 0; i < info.syntax.Count / 20; i++)
                        {
                            br.BaseStream.Position = ScriptOffsetInfo.ScriptSyntaxDataStart + (ScriptListForm.globals[index].ChunkNumber + i) * 20;
                            bool nodeFree = br.ReadInt16() == 0;
                            if (free && !nodeFree)
                            {
                                MessageBox.Show("Not enough free chunks!");
                                return;
                            }
                            free |= nodeFree;
                        }
                        bw.BaseStream.Position = ScriptOffsetInfo.ScriptSyntaxDataStart + ScriptListForm.globals[index].ChunkNumber * 20;
                        byte[] b = new byte[info.syntax.Count];
                        info.syntax.CopyTo(b);
                        bw.Write(b);
                    }
                    break;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The column order Name, Type, Value fixes the indexes 0, 1 and 2 used by both handlers,
        /// and since rows can't be added or deleted, each row keeps the Tag given at load.
        /// </summary>
        private void InitializeComponent()
        {
            this.globalGrid = new System.Windows.Forms.DataGridView();
            this.name = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Type = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.Value = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.globalGrid)).BeginInit();
            this.SuspendLayout();

            this.globalGrid.AllowUserToAddRows = false;
            this.globalGrid.AllowUserToDeleteRows = false;
            this.globalGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.globalGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.name,
            this.Type,
            this.Value});
            this.globalGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.globalGrid.Location = new System.Drawing.Point(0, 0);
            this.globalGrid.Name = "globalGrid";
            this.globalGrid.RowHeadersVisible = false;
            this.globalGrid.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToDisplayedHeaders;
            this.globalGrid.RowTemplate.DefaultCellStyle.NullValue = "NULL";
            this.globalGrid.RowTemplate.DefaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.globalGrid.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.globalGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.globalGrid.Size = new System.Drawing.Size(422, 268);
            this.globalGrid.TabIndex = 0;
            this.globalGrid.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.globalGrid_CellEndEdit);

            this.name.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.name.HeaderText = "Name";
            this.name.Name = "name";

            this.Type.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Type.FillWeight = 40F;
            this.Type.HeaderText = "Type";
            this.Type.Name = "Type";
            this.Type.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Type.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;

            this.Value.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Value.HeaderText = "Value";
            this.Value.Name = "Value";

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(422, 268);
            this.Controls.Add(this.globalGrid);
            this.Name = "GlobalEditor";
            this.Text = "Global Editor";
            this.Load += new System.EventHandler(this.GlobalEditor_Load);
            ((System.ComponentModel.ISupportInitialize)(this.globalGrid)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
