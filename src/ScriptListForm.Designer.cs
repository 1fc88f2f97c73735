namespace ScriptTools
{
    partial class ScriptListForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.closeMapToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sortToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.orderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.reverseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.alphabeticalToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.reverseAlphaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mapToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.decompileAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.compileAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.scriptToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.decompileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.plaintextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.constructorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.compileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.plaintextToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.constructorToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.fromFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.globalsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openMap = new System.Windows.Forms.OpenFileDialog();
            this.listScriptNames = new System.Windows.Forms.ListBox();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.decompileToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.plaintextToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.constructorToolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.recompileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.plaintextToolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.constructorToolStripMenuItem4 = new System.Windows.Forms.ToolStripMenuItem();
            this.typeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.startupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dormantToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.staticToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.stubToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.commandScriptToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.openScript = new System.Windows.Forms.OpenFileDialog();
            this.addScriptChunkToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.sortToolStripMenuItem,
            this.mapToolStripMenuItem,
            this.scriptToolStripMenuItem,
            this.globalsToolStripMenuItem,
            this.aboutToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(293, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openToolStripMenuItem,
            this.closeMapToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(35, 20);
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.openToolStripMenuItem.Text = "&Open";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            // 
            // closeMapToolStripMenuItem
            // 
            this.closeMapToolStripMenuItem.Name = "closeMapToolStripMenuItem";
            this.closeMapToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.closeMapToolStripMenuItem.Text = "&Close Map";
            this.closeMapToolStripMenuItem.Click += new System.EventHandler(this.closeMapToolStripMenuItem_Click);
            // 
            // sortToolStripMenuItem
            // 
            this.sortToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.orderToolStripMenuItem,
            this.reverseToolStripMenuItem,
            this.alphabeticalToolStripMenuItem,
            this.reverseAlphaToolStripMenuItem});
            this.sortToolStripMenuItem.Name = "sortToolStripMenuItem";
            this.sortToolStripMenuItem.Size = new System.Drawing.Size(39, 20);
            this.sortToolStripMenuItem.Text = "&Sort";
            // 
            // orderToolStripMenuItem
            // 
            this.orderToolStripMenuItem.Checked = true;
            this.orderToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.orderToolStripMenuItem.Name = "orderToolStripMenuItem";
            this.orderToolStripMenuItem.Size = new System.Drawing.Size(155, 22);
            this.orderToolStripMenuItem.Text = "Order";
            this.orderToolStripMenuItem.Click += new System.EventHandler(this.orderToolStripMenuItem_Click);
            // 
            // reverseToolStripMenuItem
            // 
            this.reverseToolStripMenuItem.Name = "reverseToolStripMenuItem";
            this.reverseToolStripMenuItem.Size = new System.Drawing.Size(155, 22);
            this.reverseToolStripMenuItem.Text = "Reverse";
            this.reverseToolStripMenuItem.Click += new System.EventHandler(this.orderToolStripMenuItem_Click);
            // 
            // alphabeticalToolStripMenuItem
            // 
            this.alphabeticalToolStripMenuItem.Name = "alphabeticalToolStripMenuItem";
            this.alphabeticalToolStripMenuItem.Size = new System.Drawing.Size(155, 22);
            this.alphabeticalToolStripMenuItem.Text = "Alphabetical";
            this.alphabeticalToolStripMenuItem.Click += new System.EventHandler(this.orderToolStripMenuItem_Click);
            // 
            // reverseAlphaToolStripMenuItem
            // 
            this.reverseAlphaToolStripMenuItem.Name = "reverseAlphaToolStripMenuItem";
            this.reverseAlphaToolStripMenuItem.Size = new System.Drawing.Size(155, 22);
            this.reverseAlphaToolStripMenuItem.Text = "Reverse Alpha";
            this.reverseAlphaToolStripMenuItem.Click += new System.EventHandler(this.orderToolStripMenuItem_Click);
            // 
            // mapToolStripMenuItem
            // 
            this.mapToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.decompileAllToolStripMenuItem,
            this.compileAllToolStripMenuItem,
            this.addScriptChunkToolStripMenuItem});
            this.mapToolStripMenuItem.Name = "mapToolStripMenuItem";
            this.mapToolStripMenuItem.Size = new System.Drawing.Size(39, 20);
            this.mapToolStripMenuItem.Text = "&Map";
            // 
            // decompileAllToolStripMenuItem
            // 
            this.decompileAllToolStripMenuItem.Name = "decompileAllToolStripMenuItem";
            this.decompileAllToolStripMenuItem.Size = new System.Drawing.Size(167, 22);
            this.decompileAllToolStripMenuItem.Text = "&Decompile All";
            this.decompileAllToolStripMenuItem.Click += new System.EventHandler(this.decompileAllToolStripMenuItem_Click);
            // 
            // compileAllToolStripMenuItem
            // 
            this.compileAllToolStripMenuItem.Name = "compileAllToolStripMenuItem";
            this.compileAllToolStripMenuItem.Size = new System.Drawing.Size(167, 22);
            this.compileAllToolStripMenuItem.Text = "&Compile All";
            this.compileAllToolStripMenuItem.Click += new System.EventHandler(this.compileAllToolStripMenuItem_Click);
            // 
            // scriptToolStripMenuItem
            // 
            this.scriptToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.decompileToolStripMenuItem,
            this.compileToolStripMenuItem});
            this.scriptToolStripMenuItem.Name = "scriptToolStripMenuItem";
            this.scriptToolStripMenuItem.Size = new System.Drawing.Size(46, 20);
            this.scriptToolStripMenuItem.Text = "&Script";
            // 
            // decompileToolStripMenuItem
            // 
            this.decompileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.plaintextToolStripMenuItem,
            this.constructorToolStripMenuItem});
            this.decompileToolStripMenuItem.Name = "decompileToolStripMenuItem";
            this.decompileToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.decompileToolStripMenuItem.Text = "&Decompile";
            // 
            // plaintextToolStripMenuItem
            // 
            this.plaintextToolStripMenuItem.Name = "plaintextToolStripMenuItem";
            this.plaintextToolStripMenuItem.Size = new System.Drawing.Size(142, 22);
            this.plaintextToolStripMenuItem.Text = "&Plaintext";
            this.plaintextToolStripMenuItem.Click += new System.EventHandler(this.decompileSelected);
            // 
            // constructorToolStripMenuItem
            // 
            this.constructorToolStripMenuItem.Name = "constructorToolStripMenuItem";
            this.constructorToolStripMenuItem.Size = new System.Drawing.Size(142, 22);
            this.constructorToolStripMenuItem.Text = "&Constructor";
            this.constructorToolStripMenuItem.Click += new System.EventHandler(this.constructorToolStripMenuItem_Click);
            // 
            // compileToolStripMenuItem
            // 
            this.compileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.plaintextToolStripMenuItem1,
            this.constructorToolStripMenuItem1,
            this.fromFileToolStripMenuItem});
            this.compileToolStripMenuItem.Name = "compileToolStripMenuItem";
            this.compileToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.compileToolStripMenuItem.Text = "&Compile";
            // 
            // plaintextToolStripMenuItem1
            // 
            this.plaintextToolStripMenuItem1.Name = "plaintextToolStripMenuItem1";
            this.plaintextToolStripMenuItem1.Size = new System.Drawing.Size(142, 22);
            this.plaintextToolStripMenuItem1.Text = "&Plaintext";
            this.plaintextToolStripMenuItem1.Click += new System.EventHandler(this.plaintextCompile);
            // 
            // constructorToolStripMenuItem1
            // 
            this.constructorToolStripMenuItem1.Name = "constructorToolStripMenuItem1";
            this.constructorToolStripMenuItem1.Size = new System.Drawing.Size(142, 22);
            this.constructorToolStripMenuItem1.Text = "&Constructor";
            this.constructorToolStripMenuItem1.Click += new System.EventHandler(this.constructorToolStripMenuItem_Click);
            // 
            // fromFileToolStripMenuItem
            // 
            this.fromFileToolStripMenuItem.Name = "fromFileToolStripMenuItem";
            this.fromFileToolStripMenuItem.Size = new System.Drawing.Size(142, 22);
            this.fromFileToolStripMenuItem.Text = "&From File";
            // 
            // globalsToolStripMenuItem
            // 
            this.globalsToolStripMenuItem.Name = "globalsToolStripMenuItem";
            this.globalsToolStripMenuItem.Size = new System.Drawing.Size(53, 20);
            this.globalsToolStripMenuItem.Text = "&Globals";
            this.globalsToolStripMenuItem.Click += new System.EventHandler(this.globalsToolStripMenuItem_Click);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(48, 20);
            this.aboutToolStripMenuItem.Text = "About";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // openMap
            // 
            this.openMap.DefaultExt = "map";
            this.openMap.Filter = "Halo Maps|*.map";
            this.openMap.Title = "Open Map...";
            // 
            // listScriptNames
            // 
            this.listScriptNames.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listScriptNames.FormattingEnabled = true;
            this.listScriptNames.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.listScriptNames.Location = new System.Drawing.Point(0, 24);
            this.listScriptNames.Name = "listScriptNames";
            this.listScriptNames.Size = new System.Drawing.Size(293, 251);
            this.listScriptNames.TabIndex = 1;
            this.listScriptNames.DoubleClick += new System.EventHandler(this.decompileSelected);
            this.listScriptNames.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listBoxRightClick);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.decompileToolStripMenuItem1,
            this.recompileToolStripMenuItem,
            this.typeToolStripMenuItem,
            this.deleteToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(134, 92);
            this.contextMenuStrip1.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(this.contextMenuStrip1_Closed);
            // 
            // decompileToolStripMenuItem1
            // 
            this.decompileToolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.plaintextToolStripMenuItem2,
            this.constructorToolStripMenuItem3});
            this.decompileToolStripMenuItem1.Name = "decompileToolStripMenuItem1";
            this.decompileToolStripMenuItem1.Size = new System.Drawing.Size(133, 22);
            this.decompileToolStripMenuItem1.Text = "Decompile";
            // 
            // plaintextToolStripMenuItem2
            // 
            this.plaintextToolStripMenuItem2.Name = "plaintextToolStripMenuItem2";
            this.plaintextToolStripMenuItem2.Size = new System.Drawing.Size(142, 22);
            this.plaintextToolStripMenuItem2.Text = "Plaintext";
            this.plaintextToolStripMenuItem2.Click += new System.EventHandler(this.decompileSelected);
            // 
            // constructorToolStripMenuItem3
            // 
            this.constructorToolStripMenuItem3.Name = "constructorToolStripMenuItem3";
            this.constructorToolStripMenuItem3.Size = new System.Drawing.Size(142, 22);
            this.constructorToolStripMenuItem3.Text = "Constructor";
            this.constructorToolStripMenuItem3.Click += new System.EventHandler(this.constructorToolStripMenuItem_Click);
            // 
            // recompileToolStripMenuItem
            // 
            this.recompileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.plaintextToolStripMenuItem3,
            this.constructorToolStripMenuItem4});
            this.recompileToolStripMenuItem.Name = "recompileToolStripMenuItem";
            this.recompileToolStripMenuItem.Size = new System.Drawing.Size(133, 22);
            this.recompileToolStripMenuItem.Text = "Recompile";
            // 
            // plaintextToolStripMenuItem3
            // 
            this.plaintextToolStripMenuItem3.Name = "plaintextToolStripMenuItem3";
            this.plaintextToolStripMenuItem3.Size = new System.Drawing.Size(142, 22);
            this.plaintextToolStripMenuItem3.Text = "Plaintext";
            this.plaintextToolStripMenuItem3.Click += new System.EventHandler(this.plaintextCompile);
            // 
            // constructorToolStripMenuItem4
            // 
            this.constructorToolStripMenuItem4.Name = "constructorToolStripMenuItem4";
            this.constructorToolStripMenuItem4.Size = new System.Drawing.Size(142, 22);
            this.constructorToolStripMenuItem4.Text = "Constructor";
            this.constructorToolStripMenuItem4.Click += new System.EventHandler(this.constructorToolStripMenuItem4_Click);
            // 
            // typeToolStripMenuItem
            // 
            this.typeToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.startupToolStripMenuItem,
            this.dormantToolStripMenuItem,
            this.toolStripMenuItem1,
            this.staticToolStripMenuItem,
            this.stubToolStripMenuItem,
            this.commandScriptToolStripMenuItem});
            this.typeToolStripMenuItem.Name = "typeToolStripMenuItem";
            this.typeToolStripMenuItem.Size = new System.Drawing.Size(133, 22);
            this.typeToolStripMenuItem.Text = "Type";
            // 
            // startupToolStripMenuItem
            // 
            this.startupToolStripMenuItem.Name = "startupToolStripMenuItem";
            this.startupToolStripMenuItem.Size = new System.Drawing.Size(162, 22);
            this.startupToolStripMenuItem.Text = "Startup";
            this.startupToolStripMenuItem.Click += new System.EventHandler(this.typeToolStripMenuItem_Click);
            // 
            // dormantToolStripMenuItem
            // 
            this.dormantToolStripMenuItem.Name = "dormantToolStripMenuItem";
            this.dormantToolStripMenuItem.Size = new System.Drawing.Size(162, 22);
            this.dormantToolStripMenuItem.Text = "Dormant";
            this.dormantToolStripMenuItem.Click += new System.EventHandler(this.typeToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(162, 22);
            this.toolStripMenuItem1.Text = "Continuous";
            this.toolStripMenuItem1.Click += new System.EventHandler(this.typeToolStripMenuItem_Click);
            // 
            // staticToolStripMenuItem
            // 
            this.staticToolStripMenuItem.Name = "staticToolStripMenuItem";
            this.staticToolStripMenuItem.Size = new System.Drawing.Size(162, 22);
            this.staticToolStripMenuItem.Text = "Static";
            this.staticToolStripMenuItem.Click += new System.EventHandler(this.typeToolStripMenuItem_Click);
            // 
            // stubToolStripMenuItem
            // 
            this.stubToolStripMenuItem.Name = "stubToolStripMenuItem";
            this.stubToolStripMenuItem.Size = new System.Drawing.Size(162, 22);
            this.stubToolStripMenuItem.Text = "Stub";
            this.stubToolStripMenuItem.Click += new System.EventHandler(this.typeToolStripMenuItem_Click);
            // 
            // commandScriptToolStripMenuItem
            // 
            this.commandScriptToolStripMenuItem.Name = "commandScriptToolStripMenuItem";
            this.commandScriptToolStripMenuItem.Size = new System.Drawing.Size(162, 22);
            this.commandScriptToolStripMenuItem.Text = "Command Script";
            this.commandScriptToolStripMenuItem.Click += new System.EventHandler(this.typeToolStripMenuItem_Click);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(133, 22);
            this.deleteToolStripMenuItem.Text = "Delete";
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.DefaultExt = "txt";
            this.saveFileDialog1.Filter = "Text Files|*.txt";
            this.saveFileDialog1.Title = "Save...";
            // 
            // openScript
            // 
            this.openScript.DefaultExt = "txt";
            this.openScript.Filter = "Script Files|*.txt";
            this.openScript.Title = "Open Script...";
            // 
            // addScriptChunkToolStripMenuItem
            // 
            this.addScriptChunkToolStripMenuItem.Name = "addScriptChunkToolStripMenuItem";
            this.addScriptChunkToolStripMenuItem.Size = new System.Drawing.Size(167, 22);
            this.addScriptChunkToolStripMenuItem.Text = "&Add Script Chunk";
            this.addScriptChunkToolStripMenuItem.Click += new System.EventHandler(this.addScriptChunkToolStripMenuItem_Click);
            // 
            // ScriptListForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(293, 275);
            this.Controls.Add(this.listScriptNames);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "List";
            this.Text = "Script Tools";
            this.Load += new System.EventHandler(this.List_Load);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem closeMapToolStripMenuItem;
        private System.Windows.Forms.OpenFileDialog openMap;
        private System.Windows.Forms.ListBox listScriptNames;
        private System.Windows.Forms.ToolStripMenuItem mapToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem decompileAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem compileAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem scriptToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem decompileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem plaintextToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem constructorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem compileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem plaintextToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem constructorToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem fromFileToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem decompileToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem plaintextToolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem constructorToolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem recompileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem plaintextToolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem constructorToolStripMenuItem4;
        private System.Windows.Forms.ToolStripMenuItem typeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem startupToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem dormantToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem staticToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem stubToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem commandScriptToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.OpenFileDialog openScript;
        private System.Windows.Forms.ToolStripMenuItem globalsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sortToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem orderToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem reverseToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem alphabeticalToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem reverseAlphaToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addScriptChunkToolStripMenuItem;
    }
}
