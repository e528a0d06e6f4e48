namespace ElbeRix.Flow.Connector.Rest.ProjectTool
{
    internal partial class OperationDesigner : System.Windows.Forms.Form
    {

        #region Methods

        /// <summary>
        /// Builds the form's controls; docked controls are laid out from the last one added to the
        /// first.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager res = new System.ComponentModel.ComponentResourceManager(typeof(OperationDesigner));
            panelBottom = new System.Windows.Forms.Panel();
            buttonOK = new System.Windows.Forms.Button();
            panel1 = new System.Windows.Forms.Panel();
            panel19 = new System.Windows.Forms.Panel();
            textBoxUrl = new System.Windows.Forms.TextBox();
            panel5 = new System.Windows.Forms.Panel();
            buttonSendRequest = new System.Windows.Forms.Button();
            label5 = new System.Windows.Forms.Label();
            panel3 = new System.Windows.Forms.Panel();
            textBoxOperationPath = new System.Windows.Forms.TextBox();
            panel4 = new System.Windows.Forms.Panel();
            buttonEditOperation = new System.Windows.Forms.Button();
            label3 = new System.Windows.Forms.Label();
            textBoxBaseUrl = new System.Windows.Forms.TextBox();
            label2 = new System.Windows.Forms.Label();
            tabControl1 = new System.Windows.Forms.TabControl();
            tabPageParameters = new System.Windows.Forms.TabPage();
            tabPageAuthorization = new System.Windows.Forms.TabPage();
            panelToken = new System.Windows.Forms.Panel();
            textBoxToken = new System.Windows.Forms.TextBox();
            panel45 = new System.Windows.Forms.Panel();
            label10 = new System.Windows.Forms.Label();
            panelApiKey = new System.Windows.Forms.Panel();
            dataGridViewApiKeys = new System.Windows.Forms.DataGridView();
            dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ApiKeyLocationColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            panel44 = new System.Windows.Forms.Panel();
            label9 = new System.Windows.Forms.Label();
            panelBasicAuth = new System.Windows.Forms.Panel();
            panel46 = new System.Windows.Forms.Panel();
            label8 = new System.Windows.Forms.Label();
            textBoxBasicAuthPassword = new System.Windows.Forms.TextBox();
            labelBasicPassword = new System.Windows.Forms.Label();
            textBoxBasicAuthUser = new System.Windows.Forms.TextBox();
            labelBasicUsername = new System.Windows.Forms.Label();
            panelNoAuth = new System.Windows.Forms.Panel();
            label11 = new System.Windows.Forms.Label();
            tabPageHeaders = new System.Windows.Forms.TabPage();
            dataGridViewOutgoingHeaders = new System.Windows.Forms.DataGridView();
            dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            tabPageBody = new System.Windows.Forms.TabPage();
            panelScintilla = new System.Windows.Forms.Panel();
            panelOutgoingBodyButtons = new System.Windows.Forms.Panel();
            panel37 = new System.Windows.Forms.Panel();
            panel38 = new System.Windows.Forms.Panel();
            textOnlyButtonCreateModel = new ElbeRix.Controls.TextOnlyButton();
            panel39 = new System.Windows.Forms.Panel();
            panel40 = new System.Windows.Forms.Panel();
            panel20 = new System.Windows.Forms.Panel();
            buttonLoadStream = new System.Windows.Forms.Button();
            comboBoxContentType = new System.Windows.Forms.ComboBox();
            label6 = new System.Windows.Forms.Label();
            panel21 = new System.Windows.Forms.Panel();
            treeViewModel = new System.Windows.Forms.TreeView();
            panel23 = new System.Windows.Forms.Panel();
            textOnlyButtonSelectOtherModel = new ElbeRix.Controls.TextOnlyButton();
            panel32 = new System.Windows.Forms.Panel();
            panel33 = new System.Windows.Forms.Panel();
            textOnlyButtonExample = new ElbeRix.Controls.TextOnlyButton();
            panel34 = new System.Windows.Forms.Panel();
            panel35 = new System.Windows.Forms.Panel();
            panel22 = new System.Windows.Forms.Panel();
            label7 = new System.Windows.Forms.Label();
            tabPageResponse = new System.Windows.Forms.TabPage();
            tabControl2 = new System.Windows.Forms.TabControl();
            tabPageOutputBody = new System.Windows.Forms.TabPage();
            pictureBox1 = new System.Windows.Forms.PictureBox();
            panelOutputBodyScintillaPanel = new System.Windows.Forms.Panel();
            tabPageOutputHeaders = new System.Windows.Forms.TabPage();
            dataGridViewResponseHeaders = new System.Windows.Forms.DataGridView();
            dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            dataGridViewCheckBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            tabPagePreview = new System.Windows.Forms.TabPage();
            variableView = new Aga.Controls.Tree.TreeViewAdv();
            variableColumn = new Aga.Controls.Tree.TreeColumn();
            valueColumn = new Aga.Controls.Tree.TreeColumn();
            buttonPreview = new System.Windows.Forms.Button();
            panel15 = new System.Windows.Forms.Panel();
            panelOutputHeaders = new System.Windows.Forms.Panel();
            panel13 = new System.Windows.Forms.Panel();
            panel14 = new System.Windows.Forms.Panel();
            textOnlyButtonAddHeaderToOutput = new ElbeRix.Controls.TextOnlyButton();
            panel7 = new System.Windows.Forms.Panel();
            panel8 = new System.Windows.Forms.Panel();
            textOnlyButtonRemoveHeaderFromOutput = new ElbeRix.Controls.TextOnlyButton();
            panel9 = new System.Windows.Forms.Panel();
            panel10 = new System.Windows.Forms.Panel();
            panel11 = new System.Windows.Forms.Panel();
            panel12 = new System.Windows.Forms.Panel();
            panelBodyFormat = new System.Windows.Forms.Panel();
            panel18 = new System.Windows.Forms.Panel();
            panel24 = new System.Windows.Forms.Panel();
            textOnlyButtonFormat = new ElbeRix.Controls.TextOnlyButton();
            panel25 = new System.Windows.Forms.Panel();
            panel26 = new System.Windows.Forms.Panel();
            panel27 = new System.Windows.Forms.Panel();
            panel28 = new System.Windows.Forms.Panel();
            panel43 = new System.Windows.Forms.Panel();
            labelParsedOk = new System.Windows.Forms.Label();
            labelHttpStatusCode = new System.Windows.Forms.Label();
            panel42 = new System.Windows.Forms.Panel();
            label4 = new System.Windows.Forms.Label();
            panel2 = new System.Windows.Forms.Panel();
            treeViewExpectedModel = new System.Windows.Forms.TreeView();
            panel47 = new System.Windows.Forms.Panel();
            panel48 = new System.Windows.Forms.Panel();
            panel49 = new System.Windows.Forms.Panel();
            panel58 = new System.Windows.Forms.Panel();
            panel59 = new System.Windows.Forms.Panel();
            textOnlyButtonDeleteOutput = new ElbeRix.Controls.TextOnlyButton();
            panel60 = new System.Windows.Forms.Panel();
            panel61 = new System.Windows.Forms.Panel();
            panel41 = new System.Windows.Forms.Panel();
            label1 = new System.Windows.Forms.Label();
            menuStrip1 = new System.Windows.Forms.MenuStrip();
            fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            importToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            fromUrlToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            fromPostmanCollectionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            toolStripMenuItemOpenSession = new System.Windows.Forms.ToolStripMenuItem();
            toolStripMenuItemSaveSession = new System.Windows.Forms.ToolStripMenuItem();
            toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            panelBottom.SuspendLayout();
            panel1.SuspendLayout();
            panel19.SuspendLayout();
            panel3.SuspendLayout();
            tabControl1.SuspendLayout();
            tabPageAuthorization.SuspendLayout();
            panelToken.SuspendLayout();
            panel45.SuspendLayout();
            panelApiKey.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dataGridViewApiKeys).BeginInit();
            panel44.SuspendLayout();
            panelBasicAuth.SuspendLayout();
            panel46.SuspendLayout();
            panelNoAuth.SuspendLayout();
            tabPageHeaders.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dataGridViewOutgoingHeaders).BeginInit();
            tabPageBody.SuspendLayout();
            panelOutgoingBodyButtons.SuspendLayout();
            panel37.SuspendLayout();
            panel39.SuspendLayout();
            panel20.SuspendLayout();
            panel21.SuspendLayout();
            panel23.SuspendLayout();
            panel32.SuspendLayout();
            panel34.SuspendLayout();
            panel22.SuspendLayout();
            tabPageResponse.SuspendLayout();
            tabControl2.SuspendLayout();
            tabPageOutputBody.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).BeginInit();
            tabPageOutputHeaders.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dataGridViewResponseHeaders).BeginInit();
            tabPagePreview.SuspendLayout();
            panel15.SuspendLayout();
            panelOutputHeaders.SuspendLayout();
            panel13.SuspendLayout();
            panel7.SuspendLayout();
            panel9.SuspendLayout();
            panel11.SuspendLayout();
            panelBodyFormat.SuspendLayout();
            panel18.SuspendLayout();
            panel25.SuspendLayout();
            panel27.SuspendLayout();
            panel43.SuspendLayout();
            panel42.SuspendLayout();
            panel2.SuspendLayout();
            panel47.SuspendLayout();
            panel48.SuspendLayout();
            panel58.SuspendLayout();
            panel60.SuspendLayout();
            panel41.SuspendLayout();
            menuStrip1.SuspendLayout();
            SuspendLayout();
            // 
            // panelBottom
            // 
            panelBottom.Controls.Add(buttonOK);
            panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            panelBottom.Location = new System.Drawing.Point(0, 707);
            panelBottom.Name = "panelBottom";
            panelBottom.Size = new System.Drawing.Size(975, 52);
            panelBottom.TabIndex = 8;
            // 
            // buttonOK
            // 
            buttonOK.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            buttonOK.Location = new System.Drawing.Point(887, 17);
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new System.Drawing.Size(76, 23);
            buttonOK.TabIndex = 6;
            buttonOK.Text = "OK";
            buttonOK.UseVisualStyleBackColor = true;
            buttonOK.Click += new System.EventHandler(buttonOK_Click);
            // 
            // panel1
            // 
            panel1.Controls.Add(panel19);
            panel1.Controls.Add(label5);
            panel1.Controls.Add(panel3);
            panel1.Controls.Add(label3);
            panel1.Controls.Add(textBoxBaseUrl);
            panel1.Controls.Add(label2);
            panel1.Dock = System.Windows.Forms.DockStyle.Top;
            panel1.Location = new System.Drawing.Point(0, 24);
            panel1.Name = "panel1";
            panel1.Padding = new System.Windows.Forms.Padding(9);
            panel1.Size = new System.Drawing.Size(975, 178);
            panel1.TabIndex = 18;
            // 
            // panel19
            // 
            panel19.Controls.Add(textBoxUrl);
            panel19.Controls.Add(panel5);
            panel19.Controls.Add(buttonSendRequest);
            panel19.Dock = System.Windows.Forms.DockStyle.Top;
            panel19.Location = new System.Drawing.Point(9, 138);
            panel19.Name = "panel19";
            panel19.Size = new System.Drawing.Size(957, 23);
            panel19.TabIndex = 2;
            // 
            // textBoxUrl
            // 
            textBoxUrl.Dock = System.Windows.Forms.DockStyle.Fill;
            textBoxUrl.Location = new System.Drawing.Point(0, 0);
            textBoxUrl.Name = "textBoxUrl";
            textBoxUrl.ReadOnly = true;
            textBoxUrl.Size = new System.Drawing.Size(786, 22);
            textBoxUrl.TabIndex = 0;
            textBoxUrl.Text = "http://....";
            // 
            // panel5
            // 
            panel5.Dock = System.Windows.Forms.DockStyle.Right;
            panel5.Location = new System.Drawing.Point(786, 0);
            panel5.Name = "panel5";
            panel5.Size = new System.Drawing.Size(9, 23);
            panel5.TabIndex = 19;
            // 
            // buttonSendRequest
            // 
            buttonSendRequest.Dock = System.Windows.Forms.DockStyle.Right;
            buttonSendRequest.Enabled = false;
            buttonSendRequest.Location = new System.Drawing.Point(795, 0);
            buttonSendRequest.Name = "buttonSendRequest";
            buttonSendRequest.Size = new System.Drawing.Size(162, 23);
            buttonSendRequest.TabIndex = 1;
            buttonSendRequest.Text = "Send request";
            buttonSendRequest.UseVisualStyleBackColor = true;
            buttonSendRequest.Click += new System.EventHandler(buttonSendRequest_Click);
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Dock = System.Windows.Forms.DockStyle.Top;
            label5.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
            label5.Location = new System.Drawing.Point(9, 107);
            label5.Name = "label5";
            label5.Padding = new System.Windows.Forms.Padding(0, 9, 0, 9);
            label5.Size = new System.Drawing.Size(56, 31);
            label5.TabIndex = 19;
            label5.Text = "Usage url";
            // 
            // panel3
            // 
            panel3.Controls.Add(textBoxOperationPath);
            panel3.Controls.Add(panel4);
            panel3.Controls.Add(buttonEditOperation);
            panel3.Dock = System.Windows.Forms.DockStyle.Top;
            panel3.Location = new System.Drawing.Point(9, 84);
            panel3.Name = "panel3";
            panel3.Size = new System.Drawing.Size(957, 23);
            panel3.TabIndex = 1;
            // 
            // textBoxOperationPath
            // 
            textBoxOperationPath.Dock = System.Windows.Forms.DockStyle.Fill;
            textBoxOperationPath.Location = new System.Drawing.Point(0, 0);
            textBoxOperationPath.Name = "textBoxOperationPath";
            textBoxOperationPath.Size = new System.Drawing.Size(786, 22);
            textBoxOperationPath.TabIndex = 0;
            textBoxOperationPath.TextChanged += new System.EventHandler(textBoxOperationPath_TextChanged);
            // 
            // panel4
            // 
            panel4.Dock = System.Windows.Forms.DockStyle.Right;
            panel4.Location = new System.Drawing.Point(786, 0);
            panel4.Name = "panel4";
            panel4.Size = new System.Drawing.Size(9, 23);
            panel4.TabIndex = 18;
            // 
            // buttonEditOperation
            // 
            buttonEditOperation.Dock = System.Windows.Forms.DockStyle.Right;
            buttonEditOperation.Location = new System.Drawing.Point(795, 0);
            buttonEditOperation.Name = "buttonEditOperation";
            buttonEditOperation.Size = new System.Drawing.Size(162, 23);
            buttonEditOperation.TabIndex = 1;
            buttonEditOperation.Text = "Edit operation";
            buttonEditOperation.UseVisualStyleBackColor = true;
            buttonEditOperation.Click += new System.EventHandler(buttonEditOperation_Click);
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Dock = System.Windows.Forms.DockStyle.Top;
            label3.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
            label3.Location = new System.Drawing.Point(9, 53);
            label3.Name = "label3";
            label3.Padding = new System.Windows.Forms.Padding(0, 9, 0, 9);
            label3.Size = new System.Drawing.Size(86, 31);
            label3.TabIndex = 12;
            label3.Text = "Operation path";
            // 
            // textBoxBaseUrl
            // 
            textBoxBaseUrl.Dock = System.Windows.Forms.DockStyle.Top;
            textBoxBaseUrl.Location = new System.Drawing.Point(9, 31);
            textBoxBaseUrl.Name = "textBoxBaseUrl";
            textBoxBaseUrl.Size = new System.Drawing.Size(957, 22);
            textBoxBaseUrl.TabIndex = 0;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Dock = System.Windows.Forms.DockStyle.Top;
            label2.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
            label2.Location = new System.Drawing.Point(9, 9);
            label2.Name = "label2";
            label2.Padding = new System.Windows.Forms.Padding(0, 0, 9, 9);
            label2.Size = new System.Drawing.Size(57, 22);
            label2.TabIndex = 10;
            label2.Text = "Base url";
            // 
            // tabControl1
            // 
            tabControl1.Controls.Add(tabPageParameters);
            tabControl1.Controls.Add(tabPageAuthorization);
            tabControl1.Controls.Add(tabPageHeaders);
            tabControl1.Controls.Add(tabPageBody);
            tabControl1.Controls.Add(tabPageResponse);
            tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            tabControl1.Location = new System.Drawing.Point(0, 202);
            tabControl1.Name = "tabControl1";
            tabControl1.SelectedIndex = 0;
            tabControl1.Size = new System.Drawing.Size(975, 505);
            tabControl1.TabIndex = 0;
            // 
            // tabPageParameters
            // 
            tabPageParameters.Location = new System.Drawing.Point(4, 22);
            tabPageParameters.Name = "tabPageParameters";
            tabPageParameters.Padding = new System.Windows.Forms.Padding(3);
            tabPageParameters.Size = new System.Drawing.Size(967, 479);
            tabPageParameters.TabIndex = 5;
            tabPageParameters.Text = "Parameters";
            tabPageParameters.UseVisualStyleBackColor = true;
            // 
            // tabPageAuthorization
            // 
            tabPageAuthorization.Controls.Add(panelToken);
            tabPageAuthorization.Controls.Add(panelApiKey);
            tabPageAuthorization.Controls.Add(panelBasicAuth);
            tabPageAuthorization.Controls.Add(panelNoAuth);
            tabPageAuthorization.Location = new System.Drawing.Point(4, 22);
            tabPageAuthorization.Name = "tabPageAuthorization";
            tabPageAuthorization.Padding = new System.Windows.Forms.Padding(3);
            tabPageAuthorization.Size = new System.Drawing.Size(967, 479);
            tabPageAuthorization.TabIndex = 4;
            tabPageAuthorization.Text = "Authorization";
            tabPageAuthorization.UseVisualStyleBackColor = true;
            // 
            // panelToken
            // 
            panelToken.Controls.Add(textBoxToken);
            panelToken.Controls.Add(panel45);
            panelToken.Dock = System.Windows.Forms.DockStyle.Fill;
            panelToken.Location = new System.Drawing.Point(3, 294);
            panelToken.Name = "panelToken";
            panelToken.Size = new System.Drawing.Size(961, 182);
            panelToken.TabIndex = 16;
            panelToken.Visible = false;
            // 
            // textBoxToken
            // 
            textBoxToken.Dock = System.Windows.Forms.DockStyle.Fill;
            textBoxToken.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            textBoxToken.Location = new System.Drawing.Point(0, 22);
            textBoxToken.Multiline = true;
            textBoxToken.Name = "textBoxToken";
            textBoxToken.Size = new System.Drawing.Size(961, 160);
            textBoxToken.TabIndex = 0;
            textBoxToken.Leave += new System.EventHandler(textBoxToken_Leave);
            // 
            // panel45
            // 
            panel45.Controls.Add(label10);
            panel45.Dock = System.Windows.Forms.DockStyle.Top;
            panel45.Location = new System.Drawing.Point(0, 0);
            panel45.Name = "panel45";
            panel45.Size = new System.Drawing.Size(961, 22);
            panel45.TabIndex = 15;
            // 
            // label10
            // 
            label10.AutoSize = true;
            label10.Dock = System.Windows.Forms.DockStyle.Top;
            label10.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
            label10.Location = new System.Drawing.Point(0, 0);
            label10.Name = "label10";
            label10.Size = new System.Drawing.Size(212, 13);
            label10.TabIndex = 14;
            label10.Text = "Bearer Token? - Paste your token below";
            // 
            // panelApiKey
            // 
            panelApiKey.Controls.Add(dataGridViewApiKeys);
            panelApiKey.Controls.Add(panel44);
            panelApiKey.Dock = System.Windows.Forms.DockStyle.Top;
            panelApiKey.Location = new System.Drawing.Point(3, 174);
            panelApiKey.Name = "panelApiKey";
            panelApiKey.Size = new System.Drawing.Size(961, 120);
            panelApiKey.TabIndex = 15;
            panelApiKey.Visible = false;
            // 
            // dataGridViewApiKeys
            // 
            dataGridViewApiKeys.AllowUserToAddRows = false;
            dataGridViewApiKeys.AllowUserToDeleteRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.WhiteSmoke;
            dataGridViewApiKeys.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            dataGridViewApiKeys.BackgroundColor = System.Drawing.Color.White;
            dataGridViewApiKeys.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleVertical;
            dataGridViewApiKeys.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            dataGridViewApiKeys.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            dataGridViewApiKeys.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridViewApiKeys.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { dataGridViewTextBoxColumn5, dataGridViewTextBoxColumn6, ApiKeyLocationColumn });
            dataGridViewApiKeys.Dock = System.Windows.Forms.DockStyle.Fill;
            dataGridViewApiKeys.Location = new System.Drawing.Point(0, 22);
            dataGridViewApiKeys.MultiSelect = false;
            dataGridViewApiKeys.Name = "dataGridViewApiKeys";
            dataGridViewApiKeys.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewApiKeys.RowHeadersWidth = 30;
            dataGridViewApiKeys.Size = new System.Drawing.Size(961, 98);
            dataGridViewApiKeys.TabIndex = 0;
            dataGridViewApiKeys.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(dataGridViewApiKeys_CellEndEdit);
            // 
            // dataGridViewTextBoxColumn5
            // 
            dataGridViewTextBoxColumn5.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewTextBoxColumn5.FillWeight = 60F;
            dataGridViewTextBoxColumn5.HeaderText = "Key name";
            dataGridViewTextBoxColumn5.MinimumWidth = 60;
            dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            dataGridViewTextBoxColumn5.ReadOnly = true;
            dataGridViewTextBoxColumn5.Width = 80;
            // 
            // dataGridViewTextBoxColumn6
            // 
            dataGridViewTextBoxColumn6.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewTextBoxColumn6.HeaderText = "Value";
            dataGridViewTextBoxColumn6.Name = "dataGridViewTextBoxColumn6";
            // 
            // ApiKeyLocationColumn
            // 
            ApiKeyLocationColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            ApiKeyLocationColumn.HeaderText = "Location";
            ApiKeyLocationColumn.Name = "ApiKeyLocationColumn";
            ApiKeyLocationColumn.ReadOnly = true;
            ApiKeyLocationColumn.Width = 76;
            // 
            // panel44
            // 
            panel44.Controls.Add(label9);
            panel44.Dock = System.Windows.Forms.DockStyle.Top;
            panel44.Location = new System.Drawing.Point(0, 0);
            panel44.Name = "panel44";
            panel44.Size = new System.Drawing.Size(961, 22);
            panel44.TabIndex = 14;
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.Dock = System.Windows.Forms.DockStyle.Top;
            label9.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
            label9.Location = new System.Drawing.Point(0, 0);
            label9.Name = "label9";
            label9.Size = new System.Drawing.Size(47, 13);
            label9.TabIndex = 13;
            label9.Text = "API Key";
            // 
            // panelBasicAuth
            // 
            panelBasicAuth.Controls.Add(panel46);
            panelBasicAuth.Controls.Add(textBoxBasicAuthPassword);
            panelBasicAuth.Controls.Add(labelBasicPassword);
            panelBasicAuth.Controls.Add(textBoxBasicAuthUser);
            panelBasicAuth.Controls.Add(labelBasicUsername);
            panelBasicAuth.Dock = System.Windows.Forms.DockStyle.Top;
            panelBasicAuth.Location = new System.Drawing.Point(3, 35);
            panelBasicAuth.Name = "panelBasicAuth";
            panelBasicAuth.Size = new System.Drawing.Size(961, 139);
            panelBasicAuth.TabIndex = 14;
            panelBasicAuth.Visible = false;
            // 
            // panel46
            // 
            panel46.Controls.Add(label8);
            panel46.Dock = System.Windows.Forms.DockStyle.Top;
            panel46.Location = new System.Drawing.Point(0, 0);
            panel46.Name = "panel46";
            panel46.Size = new System.Drawing.Size(961, 22);
            panel46.TabIndex = 17;
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.Dock = System.Windows.Forms.DockStyle.Top;
            label8.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
            label8.Location = new System.Drawing.Point(0, 0);
            label8.Name = "label8";
            label8.Size = new System.Drawing.Size(33, 13);
            label8.TabIndex = 13;
            label8.Text = "Basic";
            // 
            // textBoxBasicAuthPassword
            // 
            textBoxBasicAuthPassword.Location = new System.Drawing.Point(7, 96);
            textBoxBasicAuthPassword.Name = "textBoxBasicAuthPassword";
            textBoxBasicAuthPassword.PasswordChar = '•';
            textBoxBasicAuthPassword.Size = new System.Drawing.Size(247, 22);
            textBoxBasicAuthPassword.TabIndex = 1;
            textBoxBasicAuthPassword.Leave += new System.EventHandler(textBoxBasicAuthUser_Leave);
            // 
            // labelBasicPassword
            // 
            labelBasicPassword.AutoSize = true;
            labelBasicPassword.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
            labelBasicPassword.Location = new System.Drawing.Point(7, 80);
            labelBasicPassword.Name = "labelBasicPassword";
            labelBasicPassword.Size = new System.Drawing.Size(57, 13);
            labelBasicPassword.TabIndex = 16;
            labelBasicPassword.Text = "Password";
            // 
            // textBoxBasicAuthUser
            // 
            textBoxBasicAuthUser.Location = new System.Drawing.Point(7, 46);
            textBoxBasicAuthUser.Name = "textBoxBasicAuthUser";
            textBoxBasicAuthUser.Size = new System.Drawing.Size(247, 22);
            textBoxBasicAuthUser.TabIndex = 0;
            textBoxBasicAuthUser.Leave += new System.EventHandler(textBoxBasicAuthUser_Leave);
            // 
            // labelBasicUsername
            // 
            labelBasicUsername.AutoSize = true;
            labelBasicUsername.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
            labelBasicUsername.Location = new System.Drawing.Point(7, 30);
            labelBasicUsername.Name = "labelBasicUsername";
            labelBasicUsername.Size = new System.Drawing.Size(59, 13);
            labelBasicUsername.TabIndex = 14;
            labelBasicUsername.Text = "Username";
            // 
            // panelNoAuth
            // 
            panelNoAuth.Controls.Add(label11);
            panelNoAuth.Dock = System.Windows.Forms.DockStyle.Top;
            panelNoAuth.Location = new System.Drawing.Point(3, 3);
            panelNoAuth.Name = "panelNoAuth";
            panelNoAuth.Size = new System.Drawing.Size(961, 32);
            panelNoAuth.TabIndex = 17;
            panelNoAuth.Visible = false;
            // 
            // label11
            // 
            label11.AutoSize = true;
            label11.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
            label11.Location = new System.Drawing.Point(0, 0);
            label11.Name = "label11";
            label11.Size = new System.Drawing.Size(216, 13);
            label11.TabIndex = 12;
            label11.Text = "No authorization specified on operation";
            // 
            // tabPageHeaders
            // 
            tabPageHeaders.Controls.Add(dataGridViewOutgoingHeaders);
            tabPageHeaders.Location = new System.Drawing.Point(4, 22);
            tabPageHeaders.Name = "tabPageHeaders";
            tabPageHeaders.Padding = new System.Windows.Forms.Padding(3);
            tabPageHeaders.Size = new System.Drawing.Size(967, 479);
            tabPageHeaders.TabIndex = 1;
            tabPageHeaders.Text = "Headers";
            tabPageHeaders.UseVisualStyleBackColor = true;
            // 
            // dataGridViewOutgoingHeaders
            // 
            dataGridViewOutgoingHeaders.AllowUserToAddRows = false;
            dataGridViewOutgoingHeaders.AllowUserToDeleteRows = false;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.WhiteSmoke;
            dataGridViewOutgoingHeaders.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle3;
            dataGridViewOutgoingHeaders.BackgroundColor = System.Drawing.Color.White;
            dataGridViewOutgoingHeaders.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleVertical;
            dataGridViewOutgoingHeaders.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            dataGridViewCellStyle4.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            dataGridViewOutgoingHeaders.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle4;
            dataGridViewOutgoingHeaders.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridViewOutgoingHeaders.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { dataGridViewTextBoxColumn2, dataGridViewTextBoxColumn4 });
            dataGridViewOutgoingHeaders.Dock = System.Windows.Forms.DockStyle.Fill;
            dataGridViewOutgoingHeaders.Location = new System.Drawing.Point(3, 3);
            dataGridViewOutgoingHeaders.MultiSelect = false;
            dataGridViewOutgoingHeaders.Name = "dataGridViewOutgoingHeaders";
            dataGridViewOutgoingHeaders.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewOutgoingHeaders.RowHeadersWidth = 30;
            dataGridViewOutgoingHeaders.Size = new System.Drawing.Size(961, 473);
            dataGridViewOutgoingHeaders.TabIndex = 7;
            // 
            // dataGridViewTextBoxColumn2
            // 
            dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewTextBoxColumn2.FillWeight = 60F;
            dataGridViewTextBoxColumn2.HeaderText = "Header";
            dataGridViewTextBoxColumn2.MinimumWidth = 60;
            dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            dataGridViewTextBoxColumn2.ReadOnly = true;
            dataGridViewTextBoxColumn2.Width = 69;
            // 
            // dataGridViewTextBoxColumn4
            // 
            dataGridViewTextBoxColumn4.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewTextBoxColumn4.HeaderText = "Value";
            dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            // 
            // tabPageBody
            // 
            tabPageBody.Controls.Add(panelScintilla);
            tabPageBody.Controls.Add(panelOutgoingBodyButtons);
            tabPageBody.Controls.Add(panel20);
            tabPageBody.Controls.Add(panel21);
            tabPageBody.Location = new System.Drawing.Point(4, 22);
            tabPageBody.Name = "tabPageBody";
            tabPageBody.Size = new System.Drawing.Size(967, 479);
            tabPageBody.TabIndex = 2;
            tabPageBody.Text = "Body";
            tabPageBody.UseVisualStyleBackColor = true;
            // 
            // panelScintilla
            // 
            panelScintilla.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            panelScintilla.Dock = System.Windows.Forms.DockStyle.Fill;
            panelScintilla.Location = new System.Drawing.Point(309, 64);
            panelScintilla.Name = "panelScintilla";
            panelScintilla.Size = new System.Drawing.Size(658, 392);
            panelScintilla.TabIndex = 3;
            // 
            // panelOutgoingBodyButtons
            // 
            panelOutgoingBodyButtons.BackColor = System.Drawing.Color.White;
            panelOutgoingBodyButtons.Controls.Add(panel37);
            panelOutgoingBodyButtons.Controls.Add(textOnlyButtonCreateModel);
            panelOutgoingBodyButtons.Controls.Add(panel39);
            panelOutgoingBodyButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            panelOutgoingBodyButtons.Location = new System.Drawing.Point(309, 456);
            panelOutgoingBodyButtons.Name = "panelOutgoingBodyButtons";
            panelOutgoingBodyButtons.Size = new System.Drawing.Size(658, 23);
            panelOutgoingBodyButtons.TabIndex = 16;
            // 
            // panel37
            // 
            panel37.Controls.Add(panel38);
            panel37.Dock = System.Windows.Forms.DockStyle.Left;
            panel37.Location = new System.Drawing.Point(149, 0);
            panel37.Name = "panel37";
            panel37.Padding = new System.Windows.Forms.Padding(1);
            panel37.Size = new System.Drawing.Size(3, 23);
            panel37.TabIndex = 7;
            // 
            // panel38
            // 
            panel38.BackColor = System.Drawing.Color.Gainsboro;
            panel38.Dock = System.Windows.Forms.DockStyle.Fill;
            panel38.Location = new System.Drawing.Point(1, 1);
            panel38.Name = "panel38";
            panel38.Size = new System.Drawing.Size(1, 21);
            panel38.TabIndex = 8;
            // 
            // textOnlyButtonCreateModel
            // 
            textOnlyButtonCreateModel.ActiveForeColor = System.Drawing.Color.FromArgb(0, 0, 64);
            textOnlyButtonCreateModel.DisabledForeColor = System.Drawing.Color.LightGray;
            textOnlyButtonCreateModel.Dock = System.Windows.Forms.DockStyle.Left;
            textOnlyButtonCreateModel.DrawLines = false;
            textOnlyButtonCreateModel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            textOnlyButtonCreateModel.ForeColor = System.Drawing.Color.Gray;
            textOnlyButtonCreateModel.HoverForeColor = System.Drawing.Color.FromArgb(0, 192, 192);
            textOnlyButtonCreateModel.Location = new System.Drawing.Point(3, 0);
            textOnlyButtonCreateModel.Name = "textOnlyButtonCreateModel";
            textOnlyButtonCreateModel.SelectedTab = false;
            textOnlyButtonCreateModel.Size = new System.Drawing.Size(146, 23);
            textOnlyButtonCreateModel.TabIndex = 0;
            textOnlyButtonCreateModel.Text = "CREATE NEW MODEL";
            textOnlyButtonCreateModel.Click += new System.EventHandler(textOnlyButtonCreateModel_Click);
            // 
            // panel39
            // 
            panel39.Controls.Add(panel40);
            panel39.Dock = System.Windows.Forms.DockStyle.Left;
            panel39.Location = new System.Drawing.Point(0, 0);
            panel39.Name = "panel39";
            panel39.Padding = new System.Windows.Forms.Padding(1);
            panel39.Size = new System.Drawing.Size(3, 23);
            panel39.TabIndex = 11;
            // 
            // panel40
            // 
            panel40.BackColor = System.Drawing.Color.Gainsboro;
            panel40.Dock = System.Windows.Forms.DockStyle.Fill;
            panel40.Location = new System.Drawing.Point(1, 1);
            panel40.Name = "panel40";
            panel40.Size = new System.Drawing.Size(1, 21);
            panel40.TabIndex = 8;
            // 
            // panel20
            // 
            panel20.Controls.Add(buttonLoadStream);
            panel20.Controls.Add(comboBoxContentType);
            panel20.Controls.Add(label6);
            panel20.Dock = System.Windows.Forms.DockStyle.Top;
            panel20.Location = new System.Drawing.Point(309, 0);
            panel20.Name = "panel20";
            panel20.Size = new System.Drawing.Size(658, 64);
            panel20.TabIndex = 11;
            // 
            // buttonLoadStream
            // 
            buttonLoadStream.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            buttonLoadStream.Location = new System.Drawing.Point(494, 30);
            buttonLoadStream.Name = "buttonLoadStream";
            buttonLoadStream.Size = new System.Drawing.Size(156, 23);
            buttonLoadStream.TabIndex = 18;
            buttonLoadStream.Text = "Load stream from file";
            buttonLoadStream.UseVisualStyleBackColor = true;
            buttonLoadStream.Visible = false;
            buttonLoadStream.Click += new System.EventHandler(buttonLoadStream_Click);
            // 
            // comboBoxContentType
            // 
            comboBoxContentType.FormattingEnabled = true;
            comboBoxContentType.Items.AddRange(new object[] { "application/json", "application/xml", "application/x-www-form-urlencoded", "multipart/form-data", "application/octet-stream", "text/plain", "text/html", "application/javascript" });
            comboBoxContentType.Location = new System.Drawing.Point(11, 32);
            comboBoxContentType.Name = "comboBoxContentType";
            comboBoxContentType.Size = new System.Drawing.Size(363, 21);
            comboBoxContentType.TabIndex = 14;
            comboBoxContentType.SelectedIndexChanged += new System.EventHandler(comboBoxContentType_SelectedIndexChanged);
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
            label6.Location = new System.Drawing.Point(8, 11);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(75, 13);
            label6.TabIndex = 12;
            label6.Text = "Content type";
            // 
            // panel21
            // 
            panel21.Controls.Add(treeViewModel);
            panel21.Controls.Add(panel23);
            panel21.Controls.Add(panel22);
            panel21.Dock = System.Windows.Forms.DockStyle.Left;
            panel21.Location = new System.Drawing.Point(0, 0);
            panel21.Name = "panel21";
            panel21.Size = new System.Drawing.Size(309, 479);
            panel21.TabIndex = 13;
            // 
            // treeViewModel
            // 
            treeViewModel.Dock = System.Windows.Forms.DockStyle.Fill;
            treeViewModel.Location = new System.Drawing.Point(0, 64);
            treeViewModel.Name = "treeViewModel";
            treeViewModel.Size = new System.Drawing.Size(309, 392);
            treeViewModel.TabIndex = 14;
            // 
            // panel23
            // 
            panel23.BackColor = System.Drawing.Color.White;
            panel23.Controls.Add(textOnlyButtonSelectOtherModel);
            panel23.Controls.Add(panel32);
            panel23.Controls.Add(textOnlyButtonExample);
            panel23.Controls.Add(panel34);
            panel23.Dock = System.Windows.Forms.DockStyle.Bottom;
            panel23.Location = new System.Drawing.Point(0, 456);
            panel23.Name = "panel23";
            panel23.Size = new System.Drawing.Size(309, 23);
            panel23.TabIndex = 15;
            // 
            // textOnlyButtonSelectOtherModel
            // 
            textOnlyButtonSelectOtherModel.ActiveForeColor = System.Drawing.Color.FromArgb(0, 0, 64);
            textOnlyButtonSelectOtherModel.DisabledForeColor = System.Drawing.Color.LightGray;
            textOnlyButtonSelectOtherModel.Dock = System.Windows.Forms.DockStyle.Left;
            textOnlyButtonSelectOtherModel.DrawLines = false;
            textOnlyButtonSelectOtherModel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            textOnlyButtonSelectOtherModel.ForeColor = System.Drawing.Color.Gray;
            textOnlyButtonSelectOtherModel.HoverForeColor = System.Drawing.Color.FromArgb(0, 192, 192);
            textOnlyButtonSelectOtherModel.Location = new System.Drawing.Point(152, 0);
            textOnlyButtonSelectOtherModel.Name = "textOnlyButtonSelectOtherModel";
            textOnlyButtonSelectOtherModel.SelectedTab = false;
            textOnlyButtonSelectOtherModel.Size = new System.Drawing.Size(146, 23);
            textOnlyButtonSelectOtherModel.TabIndex = 1;
            textOnlyButtonSelectOtherModel.Text = "SELECT OTHER MODEL";
            textOnlyButtonSelectOtherModel.Click += new System.EventHandler(textOnlyButtonSelectOtherModel_Click);
            // 
            // panel32
            // 
            panel32.Controls.Add(panel33);
            panel32.Dock = System.Windows.Forms.DockStyle.Left;
            panel32.Location = new System.Drawing.Point(149, 0);
            panel32.Name = "panel32";
            panel32.Padding = new System.Windows.Forms.Padding(1);
            panel32.Size = new System.Drawing.Size(3, 23);
            panel32.TabIndex = 7;
            // 
            // panel33
            // 
            panel33.BackColor = System.Drawing.Color.Gainsboro;
            panel33.Dock = System.Windows.Forms.DockStyle.Fill;
            panel33.Location = new System.Drawing.Point(1, 1);
            panel33.Name = "panel33";
            panel33.Size = new System.Drawing.Size(1, 21);
            panel33.TabIndex = 8;
            // 
            // textOnlyButtonExample
            // 
            textOnlyButtonExample.ActiveForeColor = System.Drawing.Color.FromArgb(0, 0, 64);
            textOnlyButtonExample.DisabledForeColor = System.Drawing.Color.LightGray;
            textOnlyButtonExample.Dock = System.Windows.Forms.DockStyle.Left;
            textOnlyButtonExample.DrawLines = false;
            textOnlyButtonExample.Enabled = false;
            textOnlyButtonExample.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            textOnlyButtonExample.ForeColor = System.Drawing.Color.Gray;
            textOnlyButtonExample.HoverForeColor = System.Drawing.Color.FromArgb(0, 192, 192);
            textOnlyButtonExample.Location = new System.Drawing.Point(3, 0);
            textOnlyButtonExample.Name = "textOnlyButtonExample";
            textOnlyButtonExample.SelectedTab = false;
            textOnlyButtonExample.Size = new System.Drawing.Size(146, 23);
            textOnlyButtonExample.TabIndex = 0;
            textOnlyButtonExample.Text = "CREATE EXAMPLE BODY";
            textOnlyButtonExample.Click += new System.EventHandler(textOnlyButtonExample_Click);
            // 
            // panel34
            // 
            panel34.Controls.Add(panel35);
            panel34.Dock = System.Windows.Forms.DockStyle.Left;
            panel34.Location = new System.Drawing.Point(0, 0);
            panel34.Name = "panel34";
            panel34.Padding = new System.Windows.Forms.Padding(1);
            panel34.Size = new System.Drawing.Size(3, 23);
            panel34.TabIndex = 11;
            // 
            // panel35
            // 
            panel35.BackColor = System.Drawing.Color.Gainsboro;
            panel35.Dock = System.Windows.Forms.DockStyle.Fill;
            panel35.Location = new System.Drawing.Point(1, 1);
            panel35.Name = "panel35";
            panel35.Size = new System.Drawing.Size(1, 21);
            panel35.TabIndex = 8;
            // 
            // panel22
            // 
            panel22.Controls.Add(label7);
            panel22.Dock = System.Windows.Forms.DockStyle.Top;
            panel22.Location = new System.Drawing.Point(0, 0);
            panel22.Name = "panel22";
            panel22.Size = new System.Drawing.Size(309, 64);
            panel22.TabIndex = 13;
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
            label7.Location = new System.Drawing.Point(5, 11);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(41, 13);
            label7.TabIndex = 12;
            label7.Text = "Model";
            // 
            // tabPageResponse
            // 
            tabPageResponse.Controls.Add(tabControl2);
            tabPageResponse.Controls.Add(panel15);
            tabPageResponse.Controls.Add(panel43);
            tabPageResponse.Controls.Add(panel42);
            tabPageResponse.Controls.Add(panel2);
            tabPageResponse.Location = new System.Drawing.Point(4, 22);
            tabPageResponse.Name = "tabPageResponse";
            tabPageResponse.Size = new System.Drawing.Size(967, 479);
            tabPageResponse.TabIndex = 3;
            tabPageResponse.Text = "Response";
            tabPageResponse.UseVisualStyleBackColor = true;
            // 
            // tabControl2
            // 
            tabControl2.Controls.Add(tabPageOutputBody);
            tabControl2.Controls.Add(tabPageOutputHeaders);
            tabControl2.Controls.Add(tabPagePreview);
            tabControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            tabControl2.Location = new System.Drawing.Point(400, 56);
            tabControl2.Name = "tabControl2";
            tabControl2.SelectedIndex = 0;
            tabControl2.Size = new System.Drawing.Size(567, 400);
            tabControl2.TabIndex = 4;
            tabControl2.SelectedIndexChanged += new System.EventHandler(tabControl2_SelectedIndexChanged);
            // 
            // tabPageOutputBody
            // 
            tabPageOutputBody.Controls.Add(pictureBox1);
            tabPageOutputBody.Controls.Add(panelOutputBodyScintillaPanel);
            tabPageOutputBody.Location = new System.Drawing.Point(4, 22);
            tabPageOutputBody.Name = "tabPageOutputBody";
            tabPageOutputBody.Padding = new System.Windows.Forms.Padding(3);
            tabPageOutputBody.Size = new System.Drawing.Size(559, 374);
            tabPageOutputBody.TabIndex = 1;
            tabPageOutputBody.Text = "Body";
            tabPageOutputBody.UseVisualStyleBackColor = true;
            // 
            // pictureBox1
            // 
            pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            pictureBox1.Location = new System.Drawing.Point(3, 3);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new System.Drawing.Size(553, 368);
            pictureBox1.TabIndex = 0;
            pictureBox1.TabStop = false;
            pictureBox1.Visible = false;
            // 
            // panelOutputBodyScintillaPanel
            // 
            panelOutputBodyScintillaPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            panelOutputBodyScintillaPanel.Location = new System.Drawing.Point(3, 3);
            panelOutputBodyScintillaPanel.Name = "panelOutputBodyScintillaPanel";
            panelOutputBodyScintillaPanel.Size = new System.Drawing.Size(553, 368);
            panelOutputBodyScintillaPanel.TabIndex = 0;
            // 
            // tabPageOutputHeaders
            // 
            tabPageOutputHeaders.Controls.Add(dataGridViewResponseHeaders);
            tabPageOutputHeaders.Location = new System.Drawing.Point(4, 22);
            tabPageOutputHeaders.Name = "tabPageOutputHeaders";
            tabPageOutputHeaders.Padding = new System.Windows.Forms.Padding(3);
            tabPageOutputHeaders.Size = new System.Drawing.Size(559, 374);
            tabPageOutputHeaders.TabIndex = 0;
            tabPageOutputHeaders.Text = "Headers";
            tabPageOutputHeaders.UseVisualStyleBackColor = true;
            // 
            // dataGridViewResponseHeaders
            // 
            dataGridViewResponseHeaders.AllowUserToAddRows = false;
            dataGridViewResponseHeaders.AllowUserToDeleteRows = false;
            dataGridViewCellStyle5.BackColor = System.Drawing.Color.WhiteSmoke;
            dataGridViewResponseHeaders.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle5;
            dataGridViewResponseHeaders.BackgroundColor = System.Drawing.Color.White;
            dataGridViewResponseHeaders.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleVertical;
            dataGridViewResponseHeaders.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle6.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle6.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            dataGridViewCellStyle6.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle6.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle6.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            dataGridViewResponseHeaders.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle6;
            dataGridViewResponseHeaders.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridViewResponseHeaders.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { dataGridViewTextBoxColumn1, dataGridViewTextBoxColumn3, dataGridViewCheckBoxColumn3 });
            dataGridViewResponseHeaders.Dock = System.Windows.Forms.DockStyle.Fill;
            dataGridViewResponseHeaders.Location = new System.Drawing.Point(3, 3);
            dataGridViewResponseHeaders.MultiSelect = false;
            dataGridViewResponseHeaders.Name = "dataGridViewResponseHeaders";
            dataGridViewResponseHeaders.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewResponseHeaders.RowHeadersWidth = 30;
            dataGridViewResponseHeaders.Size = new System.Drawing.Size(553, 368);
            dataGridViewResponseHeaders.TabIndex = 6;
            // 
            // dataGridViewTextBoxColumn1
            // 
            dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewTextBoxColumn1.FillWeight = 60F;
            dataGridViewTextBoxColumn1.HeaderText = "Header";
            dataGridViewTextBoxColumn1.MinimumWidth = 60;
            dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            dataGridViewTextBoxColumn1.ReadOnly = true;
            dataGridViewTextBoxColumn1.Width = 69;
            // 
            // dataGridViewTextBoxColumn3
            // 
            dataGridViewTextBoxColumn3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewTextBoxColumn3.HeaderText = "Value";
            dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            dataGridViewTextBoxColumn3.ReadOnly = true;
            // 
            // dataGridViewCheckBoxColumn3
            // 
            dataGridViewCheckBoxColumn3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            dataGridViewCheckBoxColumn3.HeaderText = "Part of operation output";
            dataGridViewCheckBoxColumn3.Name = "dataGridViewCheckBoxColumn3";
            dataGridViewCheckBoxColumn3.ReadOnly = true;
            dataGridViewCheckBoxColumn3.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            dataGridViewCheckBoxColumn3.Width = 159;
            // 
            // tabPagePreview
            // 
            tabPagePreview.Controls.Add(variableView);
            tabPagePreview.Controls.Add(buttonPreview);
            tabPagePreview.Location = new System.Drawing.Point(4, 22);
            tabPagePreview.Name = "tabPagePreview";
            tabPagePreview.Padding = new System.Windows.Forms.Padding(3);
            tabPagePreview.Size = new System.Drawing.Size(559, 374);
            tabPagePreview.TabIndex = 2;
            tabPagePreview.Text = "Preview";
            tabPagePreview.UseVisualStyleBackColor = true;
            // 
            // variableView
            // 
            variableView.AutoRowHeight = true;
            variableView.BackColor = System.Drawing.SystemColors.Window;
            variableView.Columns.Add(variableColumn);
            variableView.Columns.Add(valueColumn);
            variableView.DefaultToolTipProvider = null;
            variableView.Dock = System.Windows.Forms.DockStyle.Fill;
            variableView.DragDropMarkColor = System.Drawing.Color.Black;
            variableView.FullRowSelectActiveColor = System.Drawing.SystemColors.Highlight;
            variableView.FullRowSelectInactiveColor = System.Drawing.Color.Empty;
            variableView.LineColor = System.Drawing.SystemColors.ControlDark;
            variableView.Location = new System.Drawing.Point(3, 26);
            variableView.Model = null;
            variableView.Name = "variableView";
            variableView.NodeFilter = null;
            variableView.SelectedNode = null;
            variableView.Size = new System.Drawing.Size(553, 345);
            variableView.TabIndex = 12;
            variableView.Text = "variableView";
            variableView.UseColumns = true;
            // 
            // variableColumn
            // 
            variableColumn.Header = "Name";
            variableColumn.SortOrder = System.Windows.Forms.SortOrder.None;
            variableColumn.TooltipText = null;
            variableColumn.Width = 100;
            // 
            // valueColumn
            // 
            valueColumn.Header = "Value";
            valueColumn.SortOrder = System.Windows.Forms.SortOrder.None;
            valueColumn.TooltipText = null;
            valueColumn.Width = 250;
            // 
            // buttonPreview
            // 
            buttonPreview.Dock = System.Windows.Forms.DockStyle.Top;
            buttonPreview.Enabled = false;
            buttonPreview.Location = new System.Drawing.Point(3, 3);
            buttonPreview.Name = "buttonPreview";
            buttonPreview.Size = new System.Drawing.Size(553, 23);
            buttonPreview.TabIndex = 0;
            buttonPreview.Text = "Preview of latest response";
            buttonPreview.UseVisualStyleBackColor = true;
            buttonPreview.Click += new System.EventHandler(buttonPreview_Click);
            // 
            // panel15
            // 
            panel15.BackColor = System.Drawing.Color.White;
            panel15.Controls.Add(panelOutputHeaders);
            panel15.Controls.Add(panelBodyFormat);
            panel15.Dock = System.Windows.Forms.DockStyle.Bottom;
            panel15.Location = new System.Drawing.Point(400, 456);
            panel15.Name = "panel15";
            panel15.Size = new System.Drawing.Size(567, 23);
            panel15.TabIndex = 17;
            // 
            // panelOutputHeaders
            // 
            panelOutputHeaders.BackColor = System.Drawing.Color.White;
            panelOutputHeaders.Controls.Add(panel13);
            panelOutputHeaders.Controls.Add(textOnlyButtonAddHeaderToOutput);
            panelOutputHeaders.Controls.Add(panel7);
            panelOutputHeaders.Controls.Add(textOnlyButtonRemoveHeaderFromOutput);
            panelOutputHeaders.Controls.Add(panel9);
            panelOutputHeaders.Controls.Add(panel11);
            panelOutputHeaders.Dock = System.Windows.Forms.DockStyle.Bottom;
            panelOutputHeaders.Location = new System.Drawing.Point(0, -23);
            panelOutputHeaders.Name = "panelOutputHeaders";
            panelOutputHeaders.Size = new System.Drawing.Size(567, 23);
            panelOutputHeaders.TabIndex = 18;
            panelOutputHeaders.Visible = false;
            // 
            // panel13
            // 
            panel13.Controls.Add(panel14);
            panel13.Dock = System.Windows.Forms.DockStyle.Right;
            panel13.Location = new System.Drawing.Point(180, 0);
            panel13.Name = "panel13";
            panel13.Padding = new System.Windows.Forms.Padding(1);
            panel13.Size = new System.Drawing.Size(3, 23);
            panel13.TabIndex = 15;
            // 
            // panel14
            // 
            panel14.BackColor = System.Drawing.Color.Gainsboro;
            panel14.Dock = System.Windows.Forms.DockStyle.Fill;
            panel14.Location = new System.Drawing.Point(1, 1);
            panel14.Name = "panel14";
            panel14.Size = new System.Drawing.Size(1, 21);
            panel14.TabIndex = 8;
            // 
            // textOnlyButtonAddHeaderToOutput
            // 
            textOnlyButtonAddHeaderToOutput.ActiveForeColor = System.Drawing.Color.Black;
            textOnlyButtonAddHeaderToOutput.DisabledForeColor = System.Drawing.Color.LightGray;
            textOnlyButtonAddHeaderToOutput.Dock = System.Windows.Forms.DockStyle.Right;
            textOnlyButtonAddHeaderToOutput.DrawLines = false;
            textOnlyButtonAddHeaderToOutput.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            textOnlyButtonAddHeaderToOutput.ForeColor = System.Drawing.Color.Gray;
            textOnlyButtonAddHeaderToOutput.HoverForeColor = System.Drawing.Color.FromArgb(0, 192, 192);
            textOnlyButtonAddHeaderToOutput.Location = new System.Drawing.Point(183, 0);
            textOnlyButtonAddHeaderToOutput.Name = "textOnlyButtonAddHeaderToOutput";
            textOnlyButtonAddHeaderToOutput.SelectedTab = false;
            textOnlyButtonAddHeaderToOutput.Size = new System.Drawing.Size(189, 23);
            textOnlyButtonAddHeaderToOutput.TabIndex = 4;
            textOnlyButtonAddHeaderToOutput.Text = "ADD HEADER TO OUTPUT";
            textOnlyButtonAddHeaderToOutput.Click += new System.EventHandler(textOnlyButtonAddHeaderToOutput_Click);
            // 
            // panel7
            // 
            panel7.Controls.Add(panel8);
            panel7.Dock = System.Windows.Forms.DockStyle.Right;
            panel7.Location = new System.Drawing.Point(372, 0);
            panel7.Name = "panel7";
            panel7.Padding = new System.Windows.Forms.Padding(1);
            panel7.Size = new System.Drawing.Size(3, 23);
            panel7.TabIndex = 12;
            // 
            // panel8
            // 
            panel8.BackColor = System.Drawing.Color.Gainsboro;
            panel8.Dock = System.Windows.Forms.DockStyle.Fill;
            panel8.Location = new System.Drawing.Point(1, 1);
            panel8.Name = "panel8";
            panel8.Size = new System.Drawing.Size(1, 21);
            panel8.TabIndex = 8;
            // 
            // textOnlyButtonRemoveHeaderFromOutput
            // 
            textOnlyButtonRemoveHeaderFromOutput.ActiveForeColor = System.Drawing.Color.Black;
            textOnlyButtonRemoveHeaderFromOutput.DisabledForeColor = System.Drawing.Color.LightGray;
            textOnlyButtonRemoveHeaderFromOutput.Dock = System.Windows.Forms.DockStyle.Right;
            textOnlyButtonRemoveHeaderFromOutput.DrawLines = false;
            textOnlyButtonRemoveHeaderFromOutput.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            textOnlyButtonRemoveHeaderFromOutput.ForeColor = System.Drawing.Color.Gray;
            textOnlyButtonRemoveHeaderFromOutput.HoverForeColor = System.Drawing.Color.FromArgb(0, 192, 192);
            textOnlyButtonRemoveHeaderFromOutput.Location = new System.Drawing.Point(375, 0);
            textOnlyButtonRemoveHeaderFromOutput.Name = "textOnlyButtonRemoveHeaderFromOutput";
            textOnlyButtonRemoveHeaderFromOutput.SelectedTab = false;
            textOnlyButtonRemoveHeaderFromOutput.Size = new System.Drawing.Size(189, 23);
            textOnlyButtonRemoveHeaderFromOutput.TabIndex = 14;
            textOnlyButtonRemoveHeaderFromOutput.Text = "REMOVE HEADER FROM OUTPUT";
            textOnlyButtonRemoveHeaderFromOutput.Click += new System.EventHandler(textOnlyButtonRemoveHeaderFromOutput_Click);
            // 
            // panel9
            // 
            panel9.Controls.Add(panel10);
            panel9.Dock = System.Windows.Forms.DockStyle.Left;
            panel9.Location = new System.Drawing.Point(0, 0);
            panel9.Name = "panel9";
            panel9.Padding = new System.Windows.Forms.Padding(1);
            panel9.Size = new System.Drawing.Size(3, 23);
            panel9.TabIndex = 11;
            // 
            // panel10
            // 
            panel10.BackColor = System.Drawing.Color.Gainsboro;
            panel10.Dock = System.Windows.Forms.DockStyle.Fill;
            panel10.Location = new System.Drawing.Point(1, 1);
            panel10.Name = "panel10";
            panel10.Size = new System.Drawing.Size(1, 21);
            panel10.TabIndex = 8;
            // 
            // panel11
            // 
            panel11.Controls.Add(panel12);
            panel11.Dock = System.Windows.Forms.DockStyle.Right;
            panel11.Location = new System.Drawing.Point(564, 0);
            panel11.Name = "panel11";
            panel11.Padding = new System.Windows.Forms.Padding(1);
            panel11.Size = new System.Drawing.Size(3, 23);
            panel11.TabIndex = 13;
            // 
            // panel12
            // 
            panel12.BackColor = System.Drawing.Color.Gainsboro;
            panel12.Dock = System.Windows.Forms.DockStyle.Fill;
            panel12.Location = new System.Drawing.Point(1, 1);
            panel12.Name = "panel12";
            panel12.Size = new System.Drawing.Size(1, 21);
            panel12.TabIndex = 8;
            // 
            // panelBodyFormat
            // 
            panelBodyFormat.BackColor = System.Drawing.Color.White;
            panelBodyFormat.Controls.Add(panel18);
            panelBodyFormat.Controls.Add(textOnlyButtonFormat);
            panelBodyFormat.Controls.Add(panel25);
            panelBodyFormat.Controls.Add(panel27);
            panelBodyFormat.Dock = System.Windows.Forms.DockStyle.Bottom;
            panelBodyFormat.Location = new System.Drawing.Point(0, 0);
            panelBodyFormat.Name = "panelBodyFormat";
            panelBodyFormat.Size = new System.Drawing.Size(567, 23);
            panelBodyFormat.TabIndex = 19;
            // 
            // panel18
            // 
            panel18.Controls.Add(panel24);
            panel18.Dock = System.Windows.Forms.DockStyle.Right;
            panel18.Location = new System.Drawing.Point(372, 0);
            panel18.Name = "panel18";
            panel18.Padding = new System.Windows.Forms.Padding(1);
            panel18.Size = new System.Drawing.Size(3, 23);
            panel18.TabIndex = 12;
            // 
            // panel24
            // 
            panel24.BackColor = System.Drawing.Color.Gainsboro;
            panel24.Dock = System.Windows.Forms.DockStyle.Fill;
            panel24.Location = new System.Drawing.Point(1, 1);
            panel24.Name = "panel24";
            panel24.Size = new System.Drawing.Size(1, 21);
            panel24.TabIndex = 8;
            // 
            // textOnlyButtonFormat
            // 
            textOnlyButtonFormat.ActiveForeColor = System.Drawing.Color.Black;
            textOnlyButtonFormat.DisabledForeColor = System.Drawing.Color.LightGray;
            textOnlyButtonFormat.Dock = System.Windows.Forms.DockStyle.Right;
            textOnlyButtonFormat.DrawLines = false;
            textOnlyButtonFormat.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            textOnlyButtonFormat.ForeColor = System.Drawing.Color.Gray;
            textOnlyButtonFormat.HoverForeColor = System.Drawing.Color.FromArgb(0, 192, 192);
            textOnlyButtonFormat.Location = new System.Drawing.Point(375, 0);
            textOnlyButtonFormat.Name = "textOnlyButtonFormat";
            textOnlyButtonFormat.SelectedTab = false;
            textOnlyButtonFormat.Size = new System.Drawing.Size(189, 23);
            textOnlyButtonFormat.TabIndex = 14;
            textOnlyButtonFormat.Text = "FORMAT";
            textOnlyButtonFormat.Click += new System.EventHandler(textOnlyButtonFormat_Click);
            // 
            // panel25
            // 
            panel25.Controls.Add(panel26);
            panel25.Dock = System.Windows.Forms.DockStyle.Left;
            panel25.Location = new System.Drawing.Point(0, 0);
            panel25.Name = "panel25";
            panel25.Padding = new System.Windows.Forms.Padding(1);
            panel25.Size = new System.Drawing.Size(3, 23);
            panel25.TabIndex = 11;
            // 
            // panel26
            // 
            panel26.BackColor = System.Drawing.Color.Gainsboro;
            panel26.Dock = System.Windows.Forms.DockStyle.Fill;
            panel26.Location = new System.Drawing.Point(1, 1);
            panel26.Name = "panel26";
            panel26.Size = new System.Drawing.Size(1, 21);
            panel26.TabIndex = 8;
            // 
            // panel27
            // 
            panel27.Controls.Add(panel28);
            panel27.Dock = System.Windows.Forms.DockStyle.Right;
            panel27.Location = new System.Drawing.Point(564, 0);
            panel27.Name = "panel27";
            panel27.Padding = new System.Windows.Forms.Padding(1);
            panel27.Size = new System.Drawing.Size(3, 23);
            panel27.TabIndex = 13;
            // 
            // panel28
            // 
            panel28.BackColor = System.Drawing.Color.Gainsboro;
            panel28.Dock = System.Windows.Forms.DockStyle.Fill;
            panel28.Location = new System.Drawing.Point(1, 1);
            panel28.Name = "panel28";
            panel28.Size = new System.Drawing.Size(1, 21);
            panel28.TabIndex = 8;
            // 
            // panel43
            // 
            panel43.Controls.Add(labelParsedOk);
            panel43.Controls.Add(labelHttpStatusCode);
            panel43.Dock = System.Windows.Forms.DockStyle.Top;
            panel43.Location = new System.Drawing.Point(400, 32);
            panel43.Name = "panel43";
            panel43.Size = new System.Drawing.Size(567, 24);
            panel43.TabIndex = 3;
            // 
            // labelParsedOk
            // 
            labelParsedOk.AutoEllipsis = true;
            labelParsedOk.Dock = System.Windows.Forms.DockStyle.Right;
            labelParsedOk.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
            labelParsedOk.ForeColor = System.Drawing.Color.DarkGreen;
            labelParsedOk.Location = new System.Drawing.Point(266, 0);
            labelParsedOk.Name = "labelParsedOk";
            labelParsedOk.Size = new System.Drawing.Size(301, 24);
            labelParsedOk.TabIndex = 15;
            labelParsedOk.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelHttpStatusCode
            // 
            labelHttpStatusCode.AutoEllipsis = true;
            labelHttpStatusCode.Dock = System.Windows.Forms.DockStyle.Left;
            labelHttpStatusCode.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            labelHttpStatusCode.Location = new System.Drawing.Point(0, 0);
            labelHttpStatusCode.Name = "labelHttpStatusCode";
            labelHttpStatusCode.Size = new System.Drawing.Size(301, 24);
            labelHttpStatusCode.TabIndex = 14;
            labelHttpStatusCode.Text = "-";
            labelHttpStatusCode.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel42
            // 
            panel42.Controls.Add(label4);
            panel42.Dock = System.Windows.Forms.DockStyle.Top;
            panel42.Location = new System.Drawing.Point(400, 0);
            panel42.Name = "panel42";
            panel42.Size = new System.Drawing.Size(567, 32);
            panel42.TabIndex = 2;
            // 
            // label4
            // 
            label4.Dock = System.Windows.Forms.DockStyle.Left;
            label4.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
            label4.Location = new System.Drawing.Point(0, 0);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(61, 32);
            label4.TabIndex = 13;
            label4.Text = "Response";
            label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel2
            // 
            panel2.Controls.Add(treeViewExpectedModel);
            panel2.Controls.Add(panel47);
            panel2.Controls.Add(panel41);
            panel2.Dock = System.Windows.Forms.DockStyle.Left;
            panel2.Location = new System.Drawing.Point(0, 0);
            panel2.Name = "panel2";
            panel2.Size = new System.Drawing.Size(400, 479);
            panel2.TabIndex = 1;
            // 
            // treeViewExpectedModel
            // 
            treeViewExpectedModel.Dock = System.Windows.Forms.DockStyle.Fill;
            treeViewExpectedModel.HideSelection = false;
            treeViewExpectedModel.Location = new System.Drawing.Point(0, 32);
            treeViewExpectedModel.Name = "treeViewExpectedModel";
            treeViewExpectedModel.Size = new System.Drawing.Size(400, 424);
            treeViewExpectedModel.TabIndex = 15;
            treeViewExpectedModel.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(treeViewExpectedModel_AfterSelect);
            treeViewExpectedModel.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(treeViewExpectedModel_NodeMouseDoubleClick);
            // 
            // panel47
            // 
            panel47.BackColor = System.Drawing.Color.White;
            panel47.Controls.Add(panel48);
            panel47.Controls.Add(panel58);
            panel47.Controls.Add(textOnlyButtonDeleteOutput);
            panel47.Controls.Add(panel60);
            panel47.Dock = System.Windows.Forms.DockStyle.Bottom;
            panel47.Location = new System.Drawing.Point(0, 456);
            panel47.Name = "panel47";
            panel47.Size = new System.Drawing.Size(400, 23);
            panel47.TabIndex = 16;
            // 
            // panel48
            // 
            panel48.Controls.Add(panel49);
            panel48.Dock = System.Windows.Forms.DockStyle.Right;
            panel48.Location = new System.Drawing.Point(304, 0);
            panel48.Name = "panel48";
            panel48.Padding = new System.Windows.Forms.Padding(1);
            panel48.Size = new System.Drawing.Size(3, 23);
            panel48.TabIndex = 12;
            // 
            // panel49
            // 
            panel49.BackColor = System.Drawing.Color.Gainsboro;
            panel49.Dock = System.Windows.Forms.DockStyle.Fill;
            panel49.Location = new System.Drawing.Point(1, 1);
            panel49.Name = "panel49";
            panel49.Size = new System.Drawing.Size(1, 21);
            panel49.TabIndex = 8;
            // 
            // panel58
            // 
            panel58.Controls.Add(panel59);
            panel58.Dock = System.Windows.Forms.DockStyle.Left;
            panel58.Location = new System.Drawing.Point(0, 0);
            panel58.Name = "panel58";
            panel58.Padding = new System.Windows.Forms.Padding(1);
            panel58.Size = new System.Drawing.Size(3, 23);
            panel58.TabIndex = 11;
            // 
            // panel59
            // 
            panel59.BackColor = System.Drawing.Color.Gainsboro;
            panel59.Dock = System.Windows.Forms.DockStyle.Fill;
            panel59.Location = new System.Drawing.Point(1, 1);
            panel59.Name = "panel59";
            panel59.Size = new System.Drawing.Size(1, 21);
            panel59.TabIndex = 8;
            // 
            // textOnlyButtonDeleteOutput
            // 
            textOnlyButtonDeleteOutput.ActiveForeColor = System.Drawing.Color.Black;
            textOnlyButtonDeleteOutput.DisabledForeColor = System.Drawing.Color.LightGray;
            textOnlyButtonDeleteOutput.Dock = System.Windows.Forms.DockStyle.Right;
            textOnlyButtonDeleteOutput.DrawLines = false;
            textOnlyButtonDeleteOutput.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            textOnlyButtonDeleteOutput.ForeColor = System.Drawing.Color.Gray;
            textOnlyButtonDeleteOutput.HoverForeColor = System.Drawing.Color.FromArgb(0, 192, 192);
            textOnlyButtonDeleteOutput.Location = new System.Drawing.Point(307, 0);
            textOnlyButtonDeleteOutput.Name = "textOnlyButtonDeleteOutput";
            textOnlyButtonDeleteOutput.SelectedTab = false;
            textOnlyButtonDeleteOutput.Size = new System.Drawing.Size(90, 23);
            textOnlyButtonDeleteOutput.TabIndex = 4;
            textOnlyButtonDeleteOutput.Text = "DELETE OUTPUT";
            textOnlyButtonDeleteOutput.Click += new System.EventHandler(textOnlyButtonDeleteOutput_Click);
            // 
            // panel60
            // 
            panel60.Controls.Add(panel61);
            panel60.Dock = System.Windows.Forms.DockStyle.Right;
            panel60.Location = new System.Drawing.Point(397, 0);
            panel60.Name = "panel60";
            panel60.Padding = new System.Windows.Forms.Padding(1);
            panel60.Size = new System.Drawing.Size(3, 23);
            panel60.TabIndex = 13;
            // 
            // panel61
            // 
            panel61.BackColor = System.Drawing.Color.Gainsboro;
            panel61.Dock = System.Windows.Forms.DockStyle.Fill;
            panel61.Location = new System.Drawing.Point(1, 1);
            panel61.Name = "panel61";
            panel61.Size = new System.Drawing.Size(1, 21);
            panel61.TabIndex = 8;
            // 
            // panel41
            // 
            panel41.Controls.Add(label1);
            panel41.Dock = System.Windows.Forms.DockStyle.Top;
            panel41.Location = new System.Drawing.Point(0, 0);
            panel41.Name = "panel41";
            panel41.Size = new System.Drawing.Size(400, 32);
            panel41.TabIndex = 0;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
            label1.Location = new System.Drawing.Point(3, 12);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(109, 13);
            label1.TabIndex = 13;
            label1.Text = "Expected responses";
            // 
            // menuStrip1
            // 
            menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { fileToolStripMenuItem });
            menuStrip1.Location = new System.Drawing.Point(0, 0);
            menuStrip1.Name = "menuStrip1";
            menuStrip1.Size = new System.Drawing.Size(975, 24);
            menuStrip1.TabIndex = 19;
            menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { importToolStripMenuItem, toolStripSeparator2, toolStripMenuItemOpenSession, toolStripMenuItemSaveSession, toolStripSeparator3, exitToolStripMenuItem });
            fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            fileToolStripMenuItem.Text = "&File";
            // 
            // importToolStripMenuItem
            // 
            importToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { fromUrlToolStripMenuItem, fromPostmanCollectionToolStripMenuItem });
            importToolStripMenuItem.Name = "importToolStripMenuItem";
            importToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            importToolStripMenuItem.Text = "&Import";
            // 
            // fromUrlToolStripMenuItem
            // 
            fromUrlToolStripMenuItem.Name = "fromUrlToolStripMenuItem";
            fromUrlToolStripMenuItem.Size = new System.Drawing.Size(207, 22);
            fromUrlToolStripMenuItem.Text = "From &url";
            fromUrlToolStripMenuItem.Click += new System.EventHandler(fromUrlToolStripMenuItem_Click);
            // 
            // fromPostmanCollectionToolStripMenuItem
            // 
            fromPostmanCollectionToolStripMenuItem.Name = "fromPostmanCollectionToolStripMenuItem";
            fromPostmanCollectionToolStripMenuItem.Size = new System.Drawing.Size(207, 22);
            fromPostmanCollectionToolStripMenuItem.Text = "From &Postman collection";
            fromPostmanCollectionToolStripMenuItem.Click += new System.EventHandler(fromPostmanCollectionToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            toolStripSeparator2.Name = "toolStripSeparator2";
            toolStripSeparator2.Size = new System.Drawing.Size(177, 6);
            // 
            // toolStripMenuItemOpenSession
            // 
            toolStripMenuItemOpenSession.Name = "toolStripMenuItemOpenSession";
            toolStripMenuItemOpenSession.Size = new System.Drawing.Size(180, 22);
            toolStripMenuItemOpenSession.Text = "&Open session";
            toolStripMenuItemOpenSession.Click += new System.EventHandler(toolStripMenuItemOpenSession_Click);
            // 
            // toolStripMenuItemSaveSession
            // 
            toolStripMenuItemSaveSession.Name = "toolStripMenuItemSaveSession";
            toolStripMenuItemSaveSession.Size = new System.Drawing.Size(180, 22);
            toolStripMenuItemSaveSession.Text = "&Save session";
            toolStripMenuItemSaveSession.Click += new System.EventHandler(toolStripMenuItemSaveSession_Click);
            // 
            // toolStripSeparator3
            // 
            toolStripSeparator3.Name = "toolStripSeparator3";
            toolStripSeparator3.Size = new System.Drawing.Size(177, 6);
            // 
            // exitToolStripMenuItem
            // 
            exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            exitToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.F4 | System.Windows.Forms.Keys.Alt)));
            exitToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            exitToolStripMenuItem.Text = "E&xit";
            exitToolStripMenuItem.Click += new System.EventHandler(exitToolStripMenuItem_Click);
            // 
            // OperationDesigner
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(975, 759);
            Controls.Add(tabControl1);
            Controls.Add(panel1);
            Controls.Add(panelBottom);
            Controls.Add(menuStrip1);
            Font = new System.Drawing.Font("Segoe UI", 8.25F);
            Icon = (System.Drawing.Icon)res.GetObject("$this.Icon");
            KeyPreview = true;
            Name = "OperationDesigner";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Operation designer";
            Shown += new System.EventHandler(MakeTestCall_Shown);
            KeyUp += new System.Windows.Forms.KeyEventHandler(OperationDesigner_KeyUp);
            panelBottom.ResumeLayout(false);
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            panel19.ResumeLayout(false);
            panel19.PerformLayout();
            panel3.ResumeLayout(false);
            panel3.PerformLayout();
            tabControl1.ResumeLayout(false);
            tabPageAuthorization.ResumeLayout(false);
            panelToken.ResumeLayout(false);
            panelToken.PerformLayout();
            panel45.ResumeLayout(false);
            panel45.PerformLayout();
            panelApiKey.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dataGridViewApiKeys).EndInit();
            panel44.ResumeLayout(false);
            panel44.PerformLayout();
            panelBasicAuth.ResumeLayout(false);
            panelBasicAuth.PerformLayout();
            panel46.ResumeLayout(false);
            panel46.PerformLayout();
            panelNoAuth.ResumeLayout(false);
            panelNoAuth.PerformLayout();
            tabPageHeaders.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dataGridViewOutgoingHeaders).EndInit();
            tabPageBody.ResumeLayout(false);
            panelOutgoingBodyButtons.ResumeLayout(false);
            panel37.ResumeLayout(false);
            panel39.ResumeLayout(false);
            panel20.ResumeLayout(false);
            panel20.PerformLayout();
            panel21.ResumeLayout(false);
            panel23.ResumeLayout(false);
            panel32.ResumeLayout(false);
            panel34.ResumeLayout(false);
            panel22.ResumeLayout(false);
            panel22.PerformLayout();
            tabPageResponse.ResumeLayout(false);
            tabControl2.ResumeLayout(false);
            tabPageOutputBody.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)pictureBox1).EndInit();
            tabPageOutputHeaders.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dataGridViewResponseHeaders).EndInit();
            tabPagePreview.ResumeLayout(false);
            panel15.ResumeLayout(false);
            panelOutputHeaders.ResumeLayout(false);
            panel13.ResumeLayout(false);
            panel7.ResumeLayout(false);
            panel9.ResumeLayout(false);
            panel11.ResumeLayout(false);
            panelBodyFormat.ResumeLayout(false);
            panel18.ResumeLayout(false);
            panel25.ResumeLayout(false);
            panel27.ResumeLayout(false);
            panel43.ResumeLayout(false);
            panel42.ResumeLayout(false);
            panel2.ResumeLayout(false);
            panel47.ResumeLayout(false);
            panel48.ResumeLayout(false);
            panel58.ResumeLayout(false);
            panel60.ResumeLayout(false);
            panel41.ResumeLayout(false);
            panel41.PerformLayout();
            menuStrip1.ResumeLayout(false);
            menuStrip1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
