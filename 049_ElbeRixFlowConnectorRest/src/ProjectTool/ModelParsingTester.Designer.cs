namespace ElbeRix.Flow.Connector.Rest.ProjectTool
{
    partial class ModelParsingTester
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ModelParsingTester));
            this.panelScintilla = new System.Windows.Forms.Panel();
            this.panelBottom = new System.Windows.Forms.Panel();
            this.buttonOK = new System.Windows.Forms.Button();
            this.variableView = new Aga.Controls.Tree.TreeViewAdv();
            this.variableColumn = new Aga.Controls.Tree.TreeColumn();
            this.valueColumn = new Aga.Controls.Tree.TreeColumn();
            this.panel2 = new System.Windows.Forms.Panel();
            this.treeViewModels = new System.Windows.Forms.TreeView();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.panel41 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPageJson = new System.Windows.Forms.TabPage();
            this.tabPageXml = new System.Windows.Forms.TabPage();
            this.panelScintillaXml = new System.Windows.Forms.Panel();
            this.tabPagePreview = new System.Windows.Forms.TabPage();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.panel19 = new System.Windows.Forms.Panel();
            this.panel20 = new System.Windows.Forms.Panel();
            this.panelDeleteLeftSep = new System.Windows.Forms.Panel();
            this.panel13 = new System.Windows.Forms.Panel();
            this.buttonTestParseWith = new ElbeRix.Controls.TextOnlyButton();
            this.panel5 = new System.Windows.Forms.Panel();
            this.panel10 = new System.Windows.Forms.Panel();
            this.buttonImportFromLogFile = new ElbeRix.Controls.TextOnlyButton();
            this.panel11 = new System.Windows.Forms.Panel();
            this.panel14 = new System.Windows.Forms.Panel();
            this.buttonFindMatchingModel = new ElbeRix.Controls.TextOnlyButton();
            this.panel15 = new System.Windows.Forms.Panel();
            this.panel16 = new System.Windows.Forms.Panel();
            this.buttonBeautify = new ElbeRix.Controls.TextOnlyButton();
            this.panel21 = new System.Windows.Forms.Panel();
            this.panel22 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.panelBottom.SuspendLayout();
            this.panel2.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.panel41.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPageJson.SuspendLayout();
            this.tabPageXml.SuspendLayout();
            this.tabPagePreview.SuspendLayout();
            this.panelButtons.SuspendLayout();
            this.panel19.SuspendLayout();
            this.panelDeleteLeftSep.SuspendLayout();
            this.panel5.SuspendLayout();
            this.panel11.SuspendLayout();
            this.panel15.SuspendLayout();
            this.panel21.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelScintilla
            // 
            this.panelScintilla.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelScintilla.Location = new System.Drawing.Point(3, 3);
            this.panelScintilla.Name = "panelScintilla";
            this.panelScintilla.Size = new System.Drawing.Size(873, 641);
            this.panelScintilla.TabIndex = 0;
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.buttonOK);
            this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelBottom.Location = new System.Drawing.Point(0, 728);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new System.Drawing.Size(1296, 52);
            this.panelBottom.TabIndex = 9;
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.Location = new System.Drawing.Point(1208, 17);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(76, 23);
            this.buttonOK.TabIndex = 6;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // variableView
            // 
            this.variableView.AutoRowHeight = true;
            this.variableView.BackColor = System.Drawing.SystemColors.Window;
            this.variableView.Columns.Add(this.variableColumn);
            this.variableView.Columns.Add(this.valueColumn);
            this.variableView.DefaultToolTipProvider = null;
            this.variableView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.variableView.DragDropMarkColor = System.Drawing.Color.Black;
            this.variableView.FullRowSelectActiveColor = System.Drawing.SystemColors.Highlight;
            this.variableView.FullRowSelectInactiveColor = System.Drawing.Color.Empty;
            this.variableView.LineColor = System.Drawing.SystemColors.ControlDark;
            this.variableView.Location = new System.Drawing.Point(3, 3);
            this.variableView.Model = null;
            this.variableView.Name = "variableView";
            this.variableView.NodeFilter = null;
            this.variableView.SelectedNode = null;
            this.variableView.Size = new System.Drawing.Size(873, 641);
            this.variableView.TabIndex = 11;
            this.variableView.Text = "variableView";
            this.variableView.UseColumns = true;
            // 
            // variableColumn
            // 
            this.variableColumn.Header = "Name";
            this.variableColumn.SortOrder = System.Windows.Forms.SortOrder.None;
            this.variableColumn.TooltipText = null;
            this.variableColumn.Width = 200;
            // 
            // valueColumn
            // 
            this.valueColumn.Header = "Value";
            this.valueColumn.SortOrder = System.Windows.Forms.SortOrder.None;
            this.valueColumn.TooltipText = null;
            this.valueColumn.Width = 400;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.White;
            this.panel2.Controls.Add(this.treeViewModels);
            this.panel2.Controls.Add(this.panel41);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(400, 728);
            this.panel2.TabIndex = 13;
            // 
            // treeViewModels
            // 
            this.treeViewModels.ContextMenuStrip = this.contextMenuStrip1;
            this.treeViewModels.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeViewModels.HideSelection = false;
            this.treeViewModels.Location = new System.Drawing.Point(0, 32);
            this.treeViewModels.Name = "treeViewModels";
            this.treeViewModels.Size = new System.Drawing.Size(400, 696);
            this.treeViewModels.TabIndex = 15;
            this.treeViewModels.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewModels_AfterSelect);
            this.treeViewModels.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeViewModels_NodeMouseDoubleClick);
            this.treeViewModels.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeViewModels_MouseDown);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(170, 26);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(169, 22);
            this.toolStripMenuItem1.Text = "Generate example";
            this.toolStripMenuItem1.Click += new System.EventHandler(this.toolStripMenuItem1_Click);
            // 
            // panel41
            // 
            this.panel41.Controls.Add(this.label1);
            this.panel41.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel41.Location = new System.Drawing.Point(0, 0);
            this.panel41.Name = "panel41";
            this.panel41.Size = new System.Drawing.Size(400, 32);
            this.panel41.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(3, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(96, 13);
            this.label1.TabIndex = 13;
            this.label1.Text = "Available models";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.tabControl1);
            this.panel1.Controls.Add(this.panelButtons);
            this.panel1.Controls.Add(this.panel3);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(400, 0);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(9, 0, 0, 0);
            this.panel1.Size = new System.Drawing.Size(896, 728);
            this.panel1.TabIndex = 16;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPageJson);
            this.tabControl1.Controls.Add(this.tabPageXml);
            this.tabControl1.Controls.Add(this.tabPagePreview);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(9, 32);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(887, 673);
            this.tabControl1.TabIndex = 0;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // tabPageJson
            // 
            this.tabPageJson.Controls.Add(this.panelScintilla);
            this.tabPageJson.Location = new System.Drawing.Point(4, 22);
            this.tabPageJson.Name = "tabPageJson";
            this.tabPageJson.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageJson.Size = new System.Drawing.Size(879, 647);
            this.tabPageJson.TabIndex = 0;
            this.tabPageJson.Text = "JSON";
            this.tabPageJson.UseVisualStyleBackColor = true;
            // 
            // tabPageXml
            // 
            this.tabPageXml.Controls.Add(this.panelScintillaXml);
            this.tabPageXml.Location = new System.Drawing.Point(4, 22);
            this.tabPageXml.Name = "tabPageXml";
            this.tabPageXml.Size = new System.Drawing.Size(879, 647);
            this.tabPageXml.TabIndex = 2;
            this.tabPageXml.Text = "XML";
            this.tabPageXml.UseVisualStyleBackColor = true;
            // 
            // panelScintillaXml
            // 
            this.panelScintillaXml.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelScintillaXml.Location = new System.Drawing.Point(0, 0);
            this.panelScintillaXml.Name = "panelScintillaXml";
            this.panelScintillaXml.Size = new System.Drawing.Size(879, 647);
            this.panelScintillaXml.TabIndex = 1;
            // 
            // tabPagePreview
            // 
            this.tabPagePreview.Controls.Add(this.variableView);
            this.tabPagePreview.Location = new System.Drawing.Point(4, 22);
            this.tabPagePreview.Name = "tabPagePreview";
            this.tabPagePreview.Padding = new System.Windows.Forms.Padding(3);
            this.tabPagePreview.Size = new System.Drawing.Size(879, 647);
            this.tabPagePreview.TabIndex = 1;
            this.tabPagePreview.Text = "Preview";
            this.tabPagePreview.UseVisualStyleBackColor = true;
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.panel19);
            this.panelButtons.Controls.Add(this.panelDeleteLeftSep);
            this.panelButtons.Controls.Add(this.buttonTestParseWith);
            this.panelButtons.Controls.Add(this.panel5);
            this.panelButtons.Controls.Add(this.buttonImportFromLogFile);
            this.panelButtons.Controls.Add(this.panel11);
            this.panelButtons.Controls.Add(this.buttonFindMatchingModel);
            this.panelButtons.Controls.Add(this.panel15);
            this.panelButtons.Controls.Add(this.buttonBeautify);
            this.panelButtons.Controls.Add(this.panel21);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelButtons.Location = new System.Drawing.Point(9, 705);
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new System.Drawing.Size(887, 23);
            this.panelButtons.TabIndex = 6;
            // 
            // panel19
            // 
            this.panel19.Controls.Add(this.panel20);
            this.panel19.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel19.Location = new System.Drawing.Point(655, 0);
            this.panel19.Name = "panel19";
            this.panel19.Padding = new System.Windows.Forms.Padding(1);
            this.panel19.Size = new System.Drawing.Size(3, 23);
            this.panel19.TabIndex = 18;
            // 
            // panel20
            // 
            this.panel20.BackColor = System.Drawing.Color.Gainsboro;
            this.panel20.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel20.Location = new System.Drawing.Point(1, 1);
            this.panel20.Name = "panel20";
            this.panel20.Size = new System.Drawing.Size(1, 21);
            this.panel20.TabIndex = 8;
            // 
            // panelDeleteLeftSep
            // 
            this.panelDeleteLeftSep.Controls.Add(this.panel13);
            this.panelDeleteLeftSep.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelDeleteLeftSep.Location = new System.Drawing.Point(791, 0);
            this.panelDeleteLeftSep.Name = "panelDeleteLeftSep";
            this.panelDeleteLeftSep.Padding = new System.Windows.Forms.Padding(1);
            this.panelDeleteLeftSep.Size = new System.Drawing.Size(3, 23);
            this.panelDeleteLeftSep.TabIndex = 12;
            // 
            // panel13
            // 
            this.panel13.BackColor = System.Drawing.Color.Gainsboro;
            this.panel13.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel13.Location = new System.Drawing.Point(1, 1);
            this.panel13.Name = "panel13";
            this.panel13.Size = new System.Drawing.Size(1, 21);
            this.panel13.TabIndex = 8;
            // 
            // buttonTestParseWith
            // 
            this.buttonTestParseWith.ActiveForeColor = System.Drawing.Color.FromArgb(0, 0, 64);
            this.buttonTestParseWith.DisabledForeColor = System.Drawing.Color.LightGray;
            this.buttonTestParseWith.Dock = System.Windows.Forms.DockStyle.Left;
            this.buttonTestParseWith.DrawLines = false;
            this.buttonTestParseWith.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonTestParseWith.ForeColor = System.Drawing.Color.Gray;
            this.buttonTestParseWith.HoverForeColor = System.Drawing.Color.FromArgb(0, 192, 192);
            this.buttonTestParseWith.Location = new System.Drawing.Point(453, 0);
            this.buttonTestParseWith.Name = "buttonTestParseWith";
            this.buttonTestParseWith.SelectedTab = false;
            this.buttonTestParseWith.Size = new System.Drawing.Size(202, 23);
            this.buttonTestParseWith.TabIndex = 2;
            this.buttonTestParseWith.Text = "TEST PARSE WITH";
            this.buttonTestParseWith.Click += new System.EventHandler(this.buttonTestParseWith_Click);
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.panel10);
            this.panel5.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel5.Location = new System.Drawing.Point(450, 0);
            this.panel5.Name = "panel5";
            this.panel5.Padding = new System.Windows.Forms.Padding(1);
            this.panel5.Size = new System.Drawing.Size(3, 23);
            this.panel5.TabIndex = 9;
            // 
            // panel10
            // 
            this.panel10.BackColor = System.Drawing.Color.Gainsboro;
            this.panel10.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel10.Location = new System.Drawing.Point(1, 1);
            this.panel10.Name = "panel10";
            this.panel10.Size = new System.Drawing.Size(1, 21);
            this.panel10.TabIndex = 8;
            // 
            // buttonImportFromLogFile
            // 
            this.buttonImportFromLogFile.ActiveForeColor = System.Drawing.Color.FromArgb(0, 0, 64);
            this.buttonImportFromLogFile.DisabledForeColor = System.Drawing.Color.LightGray;
            this.buttonImportFromLogFile.Dock = System.Windows.Forms.DockStyle.Left;
            this.buttonImportFromLogFile.DrawLines = false;
            this.buttonImportFromLogFile.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonImportFromLogFile.ForeColor = System.Drawing.Color.Gray;
            this.buttonImportFromLogFile.HoverForeColor = System.Drawing.Color.FromArgb(0, 192, 192);
            this.buttonImportFromLogFile.Location = new System.Drawing.Point(228, 0);
            this.buttonImportFromLogFile.Name = "buttonImportFromLogFile";
            this.buttonImportFromLogFile.SelectedTab = false;
            this.buttonImportFromLogFile.Size = new System.Drawing.Size(222, 23);
            this.buttonImportFromLogFile.TabIndex = 5;
            this.buttonImportFromLogFile.Text = "IMPORT FROM LOG FILE";
            this.buttonImportFromLogFile.Click += new System.EventHandler(this.buttonImportFromLogFile_Click);
            // 
            // panel11
            // 
            this.panel11.Controls.Add(this.panel14);
            this.panel11.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel11.Location = new System.Drawing.Point(225, 0);
            this.panel11.Name = "panel11";
            this.panel11.Padding = new System.Windows.Forms.Padding(1);
            this.panel11.Size = new System.Drawing.Size(3, 23);
            this.panel11.TabIndex = 7;
            // 
            // panel14
            // 
            this.panel14.BackColor = System.Drawing.Color.Gainsboro;
            this.panel14.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel14.Location = new System.Drawing.Point(1, 1);
            this.panel14.Name = "panel14";
            this.panel14.Size = new System.Drawing.Size(1, 21);
            this.panel14.TabIndex = 8;
            // 
            // buttonFindMatchingModel
            // 
            this.buttonFindMatchingModel.ActiveForeColor = System.Drawing.Color.FromArgb(0, 0, 64);
            this.buttonFindMatchingModel.DisabledForeColor = System.Drawing.Color.LightGray;
            this.buttonFindMatchingModel.Dock = System.Windows.Forms.DockStyle.Left;
            this.buttonFindMatchingModel.DrawLines = false;
            this.buttonFindMatchingModel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonFindMatchingModel.ForeColor = System.Drawing.Color.Gray;
            this.buttonFindMatchingModel.HoverForeColor = System.Drawing.Color.FromArgb(0, 192, 192);
            this.buttonFindMatchingModel.Location = new System.Drawing.Point(3, 0);
            this.buttonFindMatchingModel.Name = "buttonFindMatchingModel";
            this.buttonFindMatchingModel.SelectedTab = false;
            this.buttonFindMatchingModel.Size = new System.Drawing.Size(222, 23);
            this.buttonFindMatchingModel.TabIndex = 6;
            this.buttonFindMatchingModel.Text = "FIND MATCHING MODEL";
            this.buttonFindMatchingModel.Click += new System.EventHandler(this.buttonFindMatchingModel_Click);
            // 
            // panel15
            // 
            this.panel15.Controls.Add(this.panel16);
            this.panel15.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel15.Location = new System.Drawing.Point(0, 0);
            this.panel15.Name = "panel15";
            this.panel15.Padding = new System.Windows.Forms.Padding(1);
            this.panel15.Size = new System.Drawing.Size(3, 23);
            this.panel15.TabIndex = 11;
            // 
            // panel16
            // 
            this.panel16.BackColor = System.Drawing.Color.Gainsboro;
            this.panel16.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel16.Location = new System.Drawing.Point(1, 1);
            this.panel16.Name = "panel16";
            this.panel16.Size = new System.Drawing.Size(1, 21);
            this.panel16.TabIndex = 8;
            // 
            // buttonBeautify
            // 
            this.buttonBeautify.ActiveForeColor = System.Drawing.Color.Black;
            this.buttonBeautify.DisabledForeColor = System.Drawing.Color.LightGray;
            this.buttonBeautify.Dock = System.Windows.Forms.DockStyle.Right;
            this.buttonBeautify.DrawLines = false;
            this.buttonBeautify.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonBeautify.ForeColor = System.Drawing.Color.Gray;
            this.buttonBeautify.HoverForeColor = System.Drawing.Color.FromArgb(0, 192, 192);
            this.buttonBeautify.Location = new System.Drawing.Point(794, 0);
            this.buttonBeautify.Name = "buttonBeautify";
            this.buttonBeautify.SelectedTab = false;
            this.buttonBeautify.Size = new System.Drawing.Size(90, 23);
            this.buttonBeautify.TabIndex = 3;
            this.buttonBeautify.Text = "FORMAT";
            this.buttonBeautify.Click += new System.EventHandler(this.buttonBeautify_Click);
            // 
            // panel21
            // 
            this.panel21.Controls.Add(this.panel22);
            this.panel21.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel21.Location = new System.Drawing.Point(884, 0);
            this.panel21.Name = "panel21";
            this.panel21.Padding = new System.Windows.Forms.Padding(1);
            this.panel21.Size = new System.Drawing.Size(3, 23);
            this.panel21.TabIndex = 13;
            // 
            // panel22
            // 
            this.panel22.BackColor = System.Drawing.Color.Gainsboro;
            this.panel22.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel22.Location = new System.Drawing.Point(1, 1);
            this.panel22.Name = "panel22";
            this.panel22.Size = new System.Drawing.Size(1, 21);
            this.panel22.TabIndex = 8;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.label2);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel3.Location = new System.Drawing.Point(9, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(887, 32);
            this.panel3.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
            this.label2.Location = new System.Drawing.Point(3, 12);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 13);
            this.label2.TabIndex = 13;
            this.label2.Text = "Test data";
            // 
            // ModelParsingTester
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1296, 780);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panelBottom);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ModelParsingTester";
            this.Text = "Model parsing tester";
            this.Shown += new System.EventHandler(this.ModelParsingTester_Shown);
            this.panelBottom.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.contextMenuStrip1.ResumeLayout(false);
            this.panel41.ResumeLayout(false);
            this.panel41.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPageJson.ResumeLayout(false);
            this.tabPageXml.ResumeLayout(false);
            this.tabPagePreview.ResumeLayout(false);
            this.panelButtons.ResumeLayout(false);
            this.panel19.ResumeLayout(false);
            this.panelDeleteLeftSep.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.panel11.ResumeLayout(false);
            this.panel15.ResumeLayout(false);
            this.panel21.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panelScintilla;
        private System.Windows.Forms.Panel panelBottom;
        private System.Windows.Forms.Button buttonOK;
        private Aga.Controls.Tree.TreeViewAdv variableView;
        private Aga.Controls.Tree.TreeColumn variableColumn;
        private Aga.Controls.Tree.TreeColumn valueColumn;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.TreeView treeViewModels;
        private System.Windows.Forms.Panel panel41;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel panelButtons;
        private System.Windows.Forms.Panel panel19;
        private System.Windows.Forms.Panel panel20;
        private System.Windows.Forms.Panel panelDeleteLeftSep;
        private System.Windows.Forms.Panel panel13;
        private ElbeRix.Controls.TextOnlyButton buttonTestParseWith;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Panel panel10;
        private ElbeRix.Controls.TextOnlyButton buttonImportFromLogFile;
        private System.Windows.Forms.Panel panel11;
        private System.Windows.Forms.Panel panel14;
        private ElbeRix.Controls.TextOnlyButton buttonFindMatchingModel;
        private System.Windows.Forms.Panel panel15;
        private System.Windows.Forms.Panel panel16;
        private ElbeRix.Controls.TextOnlyButton buttonBeautify;
        private System.Windows.Forms.Panel panel21;
        private System.Windows.Forms.Panel panel22;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPageJson;
        private System.Windows.Forms.TabPage tabPagePreview;
        private System.Windows.Forms.TabPage tabPageXml;
        private System.Windows.Forms.Panel panelScintillaXml;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
    }
}
