namespace ElbeRix.Flow.Installer.Controls.InstallPanels
{
	partial class Step3
	{
		private System.ComponentModel.IContainer components = null;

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
			this.linkLabel1 = new DevAge.Windows.Forms.LinkLabel();
			this.line1 = new DevAge.Windows.Forms.Line();
			this.label1 = new System.Windows.Forms.Label();
			this.serverBaseUrlBox = new System.Windows.Forms.TextBox();
			this.installButton = new TextOnlyButton();
			this.backButton = new TextOnlyButton();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.helpEmailBox = new System.Windows.Forms.TextBox();
			this.adminPasswordConfirmBox = new System.Windows.Forms.TextBox();
			this.adminPasswordBox = new System.Windows.Forms.TextBox();
			this.adminUsernameBox = new System.Windows.Forms.TextBox();
			this.serverNameBox = new System.Windows.Forms.TextBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.cbForceLogin = new System.Windows.Forms.CheckBox();
			this.lbBlockFlowStudioRequests = new System.Windows.Forms.Label();
			this.tbBlockFlowStudioRequestsExcept = new System.Windows.Forms.TextBox();
			this.cbBlockFlowStudioRequests = new System.Windows.Forms.CheckBox();
			this.cbUseDeviceManagement = new System.Windows.Forms.CheckBox();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// linkLabel1
			// 
			this.linkLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.linkLabel1.BackColor = System.Drawing.Color.White;
			this.linkLabel1.BorderColor = System.Drawing.Color.Black;
			this.linkLabel1.BorderRound = 0D;
			this.linkLabel1.Cursor = System.Windows.Forms.Cursors.Hand;
			this.linkLabel1.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.linkLabel1.ForeColor = System.Drawing.Color.Blue;
			this.linkLabel1.Location = new System.Drawing.Point(407, 41);
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.Size = new System.Drawing.Size(115, 20);
			this.linkLabel1.TabIndex = 42;
			this.linkLabel1.Text = "Read more in help...";
			this.linkLabel1.TextAlignment = DevAge.Drawing.ContentAlignment.MiddleCenter;
			// 
			// line1
			// 
			this.line1.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			this.line1.FirstColor = System.Drawing.SystemColors.ControlDark;
			this.line1.LineStyle = DevAge.Windows.Forms.LineStyle.Horizontal;
			this.line1.Location = new System.Drawing.Point(0, 67);
			this.line1.Name = "line1";
			this.line1.SecondColor = System.Drawing.SystemColors.ControlLightLight;
			this.line1.Size = new System.Drawing.Size(481, 2);
			this.line1.TabIndex = 41;
			this.line1.TabStop = false;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(25, 84);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(73, 13);
			this.label1.TabIndex = 37;
			this.label1.Text = "External URL:";
			// 
			// serverBaseUrlBox
			// 
			this.serverBaseUrlBox.Location = new System.Drawing.Point(139, 81);
			this.serverBaseUrlBox.Name = "serverBaseUrlBox";
			this.serverBaseUrlBox.Size = new System.Drawing.Size(278, 20);
			this.serverBaseUrlBox.TabIndex = 1;
			// 
			// installButton
			// 
			this.installButton.ActiveForeColor = System.Drawing.Color.Black;
			this.installButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.installButton.DisabledForeColor = System.Drawing.Color.LightGray;
			this.installButton.DrawLines = false;
			this.installButton.ForeColor = System.Drawing.Color.Gray;
			this.installButton.HoverForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
			this.installButton.Location = new System.Drawing.Point(442, 559);
			this.installButton.Name = "installButton";
			this.installButton.SelectedTab = false;
			this.installButton.Size = new System.Drawing.Size(75, 23);
			this.installButton.TabIndex = 8;
			this.installButton.Text = "Install";
			// 
			// backButton
			// 
			this.backButton.ActiveForeColor = System.Drawing.Color.Black;
			this.backButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.backButton.DisabledForeColor = System.Drawing.Color.LightGray;
			this.backButton.DrawLines = false;
			this.backButton.ForeColor = System.Drawing.Color.Gray;
			this.backButton.HoverForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
			this.backButton.Location = new System.Drawing.Point(12, 559);
			this.backButton.Name = "backButton";
			this.backButton.SelectedTab = false;
			this.backButton.Size = new System.Drawing.Size(75, 23);
			this.backButton.TabIndex = 35;
			this.backButton.Text = "Back";
			// 
			// label2
			// 
			this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.label2.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label2.Location = new System.Drawing.Point(12, 8);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(505, 39);
			this.label2.TabIndex = 12;
			this.label2.Text = "Fill in fields below.";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(25, 229);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(93, 13);
			this.label3.TabIndex = 4;
			this.label3.Text = "Confirm password:";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(25, 201);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(87, 13);
			this.label4.TabIndex = 4;
			this.label4.Text = "Admin password:";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(25, 172);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(88, 13);
			this.label5.TabIndex = 4;
			this.label5.Text = "Admin username:";
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(25, 142);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(102, 13);
			this.label6.TabIndex = 4;
			this.label6.Text = "Help e-mail address:";
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(25, 112);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(70, 13);
			this.label7.TabIndex = 2;
			this.label7.Text = "Server name:";
			// 
			// helpEmailBox
			// 
			this.helpEmailBox.Location = new System.Drawing.Point(139, 139);
			this.helpEmailBox.Name = "helpEmailBox";
			this.helpEmailBox.Size = new System.Drawing.Size(278, 20);
			this.helpEmailBox.TabIndex = 3;
			// 
			// adminPasswordConfirmBox
			// 
			this.adminPasswordConfirmBox.Location = new System.Drawing.Point(139, 226);
			this.adminPasswordConfirmBox.Name = "adminPasswordConfirmBox";
			this.adminPasswordConfirmBox.Size = new System.Drawing.Size(278, 20);
			this.adminPasswordConfirmBox.TabIndex = 6;
			this.adminPasswordConfirmBox.UseSystemPasswordChar = true;
			// 
			// adminPasswordBox
			// 
			this.adminPasswordBox.Location = new System.Drawing.Point(139, 198);
			this.adminPasswordBox.Name = "adminPasswordBox";
			this.adminPasswordBox.Size = new System.Drawing.Size(278, 20);
			this.adminPasswordBox.TabIndex = 5;
			this.adminPasswordBox.UseSystemPasswordChar = true;
			// 
			// adminUsernameBox
			// 
			this.adminUsernameBox.Location = new System.Drawing.Point(139, 167);
			this.adminUsernameBox.Name = "adminUsernameBox";
			this.adminUsernameBox.Size = new System.Drawing.Size(278, 20);
			this.adminUsernameBox.TabIndex = 4;
			// 
			// serverNameBox
			// 
			this.serverNameBox.Location = new System.Drawing.Point(139, 109);
			this.serverNameBox.Name = "serverNameBox";
			this.serverNameBox.Size = new System.Drawing.Size(278, 20);
			this.serverNameBox.TabIndex = 2;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.cbForceLogin);
			this.panel1.Controls.Add(this.lbBlockFlowStudioRequests);
			this.panel1.Controls.Add(this.tbBlockFlowStudioRequestsExcept);
			this.panel1.Controls.Add(this.cbBlockFlowStudioRequests);
			this.panel1.Controls.Add(this.cbUseDeviceManagement);
			this.panel1.Controls.Add(this.linkLabel1);
			this.panel1.Controls.Add(this.line1);
			this.panel1.Controls.Add(this.label1);
			this.panel1.Controls.Add(this.serverBaseUrlBox);
			this.panel1.Controls.Add(this.installButton);
			this.panel1.Controls.Add(this.backButton);
			this.panel1.Controls.Add(this.label2);
			this.panel1.Controls.Add(this.label3);
			this.panel1.Controls.Add(this.label4);
			this.panel1.Controls.Add(this.label5);
			this.panel1.Controls.Add(this.label6);
			this.panel1.Controls.Add(this.label7);
			this.panel1.Controls.Add(this.helpEmailBox);
			this.panel1.Controls.Add(this.adminPasswordConfirmBox);
			this.panel1.Controls.Add(this.adminPasswordBox);
			this.panel1.Controls.Add(this.adminUsernameBox);
			this.panel1.Controls.Add(this.serverNameBox);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(529, 594);
			this.panel1.TabIndex = 32;
			// 
			// cbForceLogin
			// 
			this.cbForceLogin.AutoSize = true;
			this.cbForceLogin.Location = new System.Drawing.Point(138, 277);
			this.cbForceLogin.Margin = new System.Windows.Forms.Padding(2);
			this.cbForceLogin.Name = "cbForceLogin";
			this.cbForceLogin.Size = new System.Drawing.Size(108, 17);
			this.cbForceLogin.TabIndex = 46;
			this.cbForceLogin.Text = "Force Web Login";
			this.cbForceLogin.UseVisualStyleBackColor = true;
			// 
			// lbBlockFlowStudioRequests
			// 
			this.lbBlockFlowStudioRequests.AutoSize = true;
			this.lbBlockFlowStudioRequests.Location = new System.Drawing.Point(136, 320);
			this.lbBlockFlowStudioRequests.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.lbBlockFlowStudioRequests.Name = "lbBlockFlowStudioRequests";
			this.lbBlockFlowStudioRequests.Size = new System.Drawing.Size(274, 13);
			this.lbBlockFlowStudioRequests.TabIndex = 45;
			this.lbBlockFlowStudioRequests.Text = "Exception list - put IP addresses separated by comma \",\"";
			this.lbBlockFlowStudioRequests.Visible = false;
			// 
			// tbBlockFlowStudioRequestsExcept
			// 
			this.tbBlockFlowStudioRequestsExcept.Location = new System.Drawing.Point(138, 336);
			this.tbBlockFlowStudioRequestsExcept.Margin = new System.Windows.Forms.Padding(2);
			this.tbBlockFlowStudioRequestsExcept.Multiline = true;
			this.tbBlockFlowStudioRequestsExcept.Name = "tbBlockFlowStudioRequestsExcept";
			this.tbBlockFlowStudioRequestsExcept.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.tbBlockFlowStudioRequestsExcept.Size = new System.Drawing.Size(278, 32);
			this.tbBlockFlowStudioRequestsExcept.TabIndex = 44;
			this.tbBlockFlowStudioRequestsExcept.Visible = false;
			// 
			// cbBlockFlowStudioRequests
			// 
			this.cbBlockFlowStudioRequests.AutoSize = true;
			this.cbBlockFlowStudioRequests.Location = new System.Drawing.Point(138, 301);
			this.cbBlockFlowStudioRequests.Margin = new System.Windows.Forms.Padding(2);
			this.cbBlockFlowStudioRequests.Name = "cbBlockFlowStudioRequests";
			this.cbBlockFlowStudioRequests.Size = new System.Drawing.Size(275, 17);
			this.cbBlockFlowStudioRequests.TabIndex = 43;
			this.cbBlockFlowStudioRequests.Text = "Block Flow Studio requests outside the local network";
			this.cbBlockFlowStudioRequests.UseVisualStyleBackColor = true;
			this.cbBlockFlowStudioRequests.CheckedChanged += new System.EventHandler(this.cbBlockFlowStudioRequests_CheckedChanged);
			// 
			// cbUseDeviceManagement
			// 
			this.cbUseDeviceManagement.AutoSize = true;
			this.cbUseDeviceManagement.Location = new System.Drawing.Point(138, 254);
			this.cbUseDeviceManagement.Name = "cbUseDeviceManagement";
			this.cbUseDeviceManagement.Size = new System.Drawing.Size(147, 17);
			this.cbUseDeviceManagement.TabIndex = 7;
			this.cbUseDeviceManagement.Text = "Use Device Management";
			this.cbUseDeviceManagement.UseVisualStyleBackColor = true;
			// 
			// Step3
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panel1);
			this.Name = "Step3";
			this.Size = new System.Drawing.Size(529, 594);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);
		}

		private DevAge.Windows.Forms.LinkLabel linkLabel1;
		private DevAge.Windows.Forms.Line line1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox serverBaseUrlBox;
		private TextOnlyButton installButton;
		private TextOnlyButton backButton;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TextBox helpEmailBox;
		private System.Windows.Forms.TextBox adminPasswordConfirmBox;
		private System.Windows.Forms.TextBox adminPasswordBox;
		private System.Windows.Forms.TextBox adminUsernameBox;
		private System.Windows.Forms.TextBox serverNameBox;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.CheckBox cbUseDeviceManagement;
		private System.Windows.Forms.CheckBox cbBlockFlowStudioRequests;
		private System.Windows.Forms.Label lbBlockFlowStudioRequests;
		private System.Windows.Forms.TextBox tbBlockFlowStudioRequestsExcept;
		private System.Windows.Forms.CheckBox cbForceLogin;
	}
}
