namespace ScriptTools {
    partial class GlobalEditor {
        System.ComponentModel.IContainer components = null;
        System.Windows.Forms.DataGridView globalGrid;
        System.Windows.Forms.DataGridViewTextBoxColumn name;
        System.Windows.Forms.DataGridViewComboBoxColumn Type;
        System.Windows.Forms.DataGridViewTextBoxColumn Value;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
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
