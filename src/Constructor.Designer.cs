namespace ScriptTools {
    partial class Constructor {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.scriptTree = new System.Windows.Forms.TreeView();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.fromPlaintextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fromFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sortToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.identityToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.alphabeticalToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.returnTypeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.compileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.scriptPanel = new System.Windows.Forms.Panel();
            this.scriptClose = new System.Windows.Forms.Label();
            this.scriptName = new System.Windows.Forms.TextBox();
            this.scriptType = new System.Windows.Forms.ComboBox();
            this.scriptHeader = new System.Windows.Forms.Label();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.menuStrip1.SuspendLayout();
            this.scriptPanel.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // scriptTree
            // 
            this.scriptTree.AllowDrop = true;
            this.scriptTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scriptTree.Location = new System.Drawing.Point(0, 0);
            this.scriptTree.Name = "scriptTree";
            this.scriptTree.Size = new System.Drawing.Size(202, 398);
            this.scriptTree.TabIndex = 0;
            this.scriptTree.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.scriptTree_ItemDrag);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1,
            this.sortToolStripMenuItem,
            this.compileToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(718, 24);
            this.menuStrip1.TabIndex = 1;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fromPlaintextToolStripMenuItem,
            this.fromFileToolStripMenuItem});
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(42, 20);
            this.toolStripMenuItem1.Text = "&Load";
            // 
            // fromPlaintextToolStripMenuItem
            // 
            this.fromPlaintextToolStripMenuItem.Name = "fromPlaintextToolStripMenuItem";
            this.fromPlaintextToolStripMenuItem.Size = new System.Drawing.Size(154, 22);
            this.fromPlaintextToolStripMenuItem.Text = "From Plaintext";
            // 
            // fromFileToolStripMenuItem
            // 
            this.fromFileToolStripMenuItem.Name = "fromFileToolStripMenuItem";
            this.fromFileToolStripMenuItem.Size = new System.Drawing.Size(154, 22);
            this.fromFileToolStripMenuItem.Text = "From File";
            // 
            // sortToolStripMenuItem
            // 
            this.sortToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.identityToolStripMenuItem,
            this.alphabeticalToolStripMenuItem,
            this.returnTypeToolStripMenuItem});
            this.sortToolStripMenuItem.Name = "sortToolStripMenuItem";
            this.sortToolStripMenuItem.Size = new System.Drawing.Size(39, 20);
            this.sortToolStripMenuItem.Text = "&Sort";
            // 
            // identityToolStripMenuItem
            // 
            this.identityToolStripMenuItem.Checked = true;
            this.identityToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.identityToolStripMenuItem.Name = "identityToolStripMenuItem";
            this.identityToolStripMenuItem.Size = new System.Drawing.Size(145, 22);
            this.identityToolStripMenuItem.Text = "&Identity";
            this.identityToolStripMenuItem.Click += new System.EventHandler(this.identityToolStripMenuItem_Click);
            // 
            // alphabeticalToolStripMenuItem
            // 
            this.alphabeticalToolStripMenuItem.Name = "alphabeticalToolStripMenuItem";
            this.alphabeticalToolStripMenuItem.Size = new System.Drawing.Size(145, 22);
            this.alphabeticalToolStripMenuItem.Text = "&Alphabetical";
            this.alphabeticalToolStripMenuItem.Click += new System.EventHandler(this.alphabeticalToolStripMenuItem_Click);
            // 
            // returnTypeToolStripMenuItem
            // 
            this.returnTypeToolStripMenuItem.Name = "returnTypeToolStripMenuItem";
            this.returnTypeToolStripMenuItem.Size = new System.Drawing.Size(145, 22);
            this.returnTypeToolStripMenuItem.Text = "&Return Type";
            this.returnTypeToolStripMenuItem.Click += new System.EventHandler(this.returnTypeToolStripMenuItem_Click);
            // 
            // compileToolStripMenuItem
            // 
            this.compileToolStripMenuItem.Name = "compileToolStripMenuItem";
            this.compileToolStripMenuItem.Size = new System.Drawing.Size(56, 20);
            this.compileToolStripMenuItem.Text = "Compile";
            this.compileToolStripMenuItem.Click += new System.EventHandler(this.compileToolStripMenuItem_Click);
            // 
            // scriptPanel
            // 
            this.scriptPanel.AutoScroll = true;
            this.scriptPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.scriptPanel.Controls.Add(this.scriptClose);
            this.scriptPanel.Controls.Add(this.scriptName);
            this.scriptPanel.Controls.Add(this.scriptType);
            this.scriptPanel.Controls.Add(this.scriptHeader);
            this.scriptPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scriptPanel.ImeMode = System.Windows.Forms.ImeMode.On;
            this.scriptPanel.Location = new System.Drawing.Point(0, 0);
            this.scriptPanel.Name = "scriptPanel";
            this.scriptPanel.Size = new System.Drawing.Size(512, 398);
            this.scriptPanel.TabIndex = 2;
            // 
            // scriptClose
            // 
            this.scriptClose.AutoSize = true;
            this.scriptClose.Location = new System.Drawing.Point(30, 75);
            this.scriptClose.Name = "scriptClose";
            this.scriptClose.Size = new System.Drawing.Size(10, 13);
            this.scriptClose.TabIndex = 3;
            this.scriptClose.Text = ")";
            // 
            // scriptName
            // 
            this.scriptName.Location = new System.Drawing.Point(183, 25);
            this.scriptName.Name = "scriptName";
            this.scriptName.Size = new System.Drawing.Size(169, 20);
            this.scriptName.TabIndex = 2;
            // 
            // scriptType
            // 
            this.scriptType.FormattingEnabled = true;
            this.scriptType.Items.AddRange(new object[] {
            "startup",
            "dormant",
            "continuous",
            "static",
            "stub",
            "command"});
            this.scriptType.Location = new System.Drawing.Point(80, 25);
            this.scriptType.Name = "scriptType";
            this.scriptType.Size = new System.Drawing.Size(84, 21);
            this.scriptType.TabIndex = 1;
            this.scriptType.Text = "startup";
            // 
            // scriptHeader
            // 
            this.scriptHeader.AutoSize = true;
            this.scriptHeader.Location = new System.Drawing.Point(30, 28);
            this.scriptHeader.Name = "scriptHeader";
            this.scriptHeader.Size = new System.Drawing.Size(35, 13);
            this.scriptHeader.TabIndex = 0;
            this.scriptHeader.Text = "(script";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 24);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.scriptTree);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.scriptPanel);
            this.splitContainer1.Size = new System.Drawing.Size(718, 398);
            this.splitContainer1.SplitterDistance = 202;
            this.splitContainer1.TabIndex = 3;
            // 
            // Constructor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(718, 422);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "Constructor";
            this.Text = "Constructor";
            this.Load += new System.EventHandler(this.Constructor_Load);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.scriptPanel.ResumeLayout(false);
            this.scriptPanel.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TreeView scriptTree;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem fromPlaintextToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fromFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sortToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem identityToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem alphabeticalToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem returnTypeToolStripMenuItem;
        public System.Windows.Forms.Panel scriptPanel;
        private System.Windows.Forms.Label scriptHeader;
        private System.Windows.Forms.TextBox scriptName;
        private System.Windows.Forms.ComboBox scriptType;
        public System.Windows.Forms.Label scriptClose;
        private System.Windows.Forms.ToolStripMenuItem compileToolStripMenuItem;
        private System.Windows.Forms.SplitContainer splitContainer1;
    }
}
