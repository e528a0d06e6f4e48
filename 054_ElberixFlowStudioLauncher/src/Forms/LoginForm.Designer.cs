namespace Elberix.Flow.Studio.Launcher.Forms
{
    partial class LoginForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoginForm));
            this.loginButton = new System.Windows.Forms.Button();
            this.serverComboBox = new ElbeRix.Controls.TextBoxControls.StyledControl();
            this.saveServerPictureBox = new System.Windows.Forms.PictureBox();
            this.serverLabel = new System.Windows.Forms.Label();
            this.userLabel = new System.Windows.Forms.Label();
            this.userTextBox = new ElbeRix.Controls.TextBoxControls.StyledControl();
            this.passwordTextBox = new ElbeRix.Controls.TextBoxControls.StyledControl();
            this.passwordLabel = new System.Windows.Forms.Label();
            this.exitButton = new System.Windows.Forms.Button();
            this.contentPanel = new System.Windows.Forms.Panel();
            this.helpLinkLabel = new System.Windows.Forms.LinkLabel();
            this.rememberCheckbox = new ElbeRix.Controls.TextBoxControls.StyledCheckBox();
            this.azureAuthCheckbox = new ElbeRix.Controls.TextBoxControls.StyledCheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.logoHolder = new System.Windows.Forms.Label();
            this.headerPanel = new System.Windows.Forms.Panel();
            this.installLabel = new System.Windows.Forms.Label();
            this.headerLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.saveServerPictureBox)).BeginInit();
            this.contentPanel.SuspendLayout();
            this.headerPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // loginButton
            // 
            this.loginButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.loginButton.BackColor = System.Drawing.Color.White;
            this.loginButton.FlatAppearance.BorderSize = 0;
            this.loginButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.loginButton.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.loginButton.ForeColor = System.Drawing.Color.White;
            this.loginButton.Location = new System.Drawing.Point(414, 418);
            this.loginButton.Name = "loginButton";
            this.loginButton.Size = new System.Drawing.Size(120, 32);
            this.loginButton.TabIndex = 7;
            this.loginButton.Text = "&Login";
            this.loginButton.UseVisualStyleBackColor = false;
            this.loginButton.Click += new System.EventHandler(this.LoginButtonClick);
            // 
            // serverComboBox
            // 
            this.serverComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.serverComboBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.serverComboBox.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.serverComboBox.HighlightColor = System.Drawing.Color.FromArgb(0, 170, 229);
            this.serverComboBox.Location = new System.Drawing.Point(180, 85);
            this.serverComboBox.Name = "serverComboBox";
            this.serverComboBox.Padding = new System.Windows.Forms.Padding(2);
            this.serverComboBox.Size = new System.Drawing.Size(326, 31);
            this.serverComboBox.TabIndex = 1;
            // 
            // saveServerPictureBox
            // 
            this.saveServerPictureBox.BackColor = System.Drawing.Color.White;
            this.saveServerPictureBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("saveServerPictureBox.BackgroundImage")));
            this.saveServerPictureBox.Location = new System.Drawing.Point(510, 88);
            this.saveServerPictureBox.Name = "saveServerPictureBox";
            this.saveServerPictureBox.Size = new System.Drawing.Size(24, 24);
            this.saveServerPictureBox.TabIndex = 12;
            this.saveServerPictureBox.TabStop = false;
            this.saveServerPictureBox.Click += new System.EventHandler(this.OnSaveServerPictureBoxOnClick);
            this.saveServerPictureBox.MouseEnter += new System.EventHandler(this.OnSaveServerPictureBoxOnMouseEnter);
            this.saveServerPictureBox.MouseLeave += new System.EventHandler(this.OnSaveServerPictureBoxOnMouseLeave);
            this.saveServerPictureBox.MouseHover += new System.EventHandler(this.OnSaveServerPictureBoxOnMouseHover);
            // 
            // serverLabel
            // 
            this.serverLabel.AutoSize = true;
            this.serverLabel.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.serverLabel.Location = new System.Drawing.Point(176, 61);
            this.serverLabel.Name = "serverLabel";
            this.serverLabel.Size = new System.Drawing.Size(170, 21);
            this.serverLabel.TabIndex = 0;
            this.serverLabel.Text = "&Server (pin code or url)";
            // 
            // userLabel
            // 
            this.userLabel.AutoSize = true;
            this.userLabel.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.userLabel.Location = new System.Drawing.Point(176, 202);
            this.userLabel.Name = "userLabel";
            this.userLabel.Size = new System.Drawing.Size(42, 21);
            this.userLabel.TabIndex = 2;
            this.userLabel.Text = "&User";
            // 
            // userTextBox
            // 
            this.userTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.userTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.userTextBox.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.userTextBox.HighlightColor = System.Drawing.Color.FromArgb(0, 170, 229);
            this.userTextBox.Location = new System.Drawing.Point(180, 226);
            this.userTextBox.Name = "userTextBox";
            this.userTextBox.Padding = new System.Windows.Forms.Padding(2);
            this.userTextBox.Size = new System.Drawing.Size(354, 29);
            this.userTextBox.TabIndex = 3;
            // 
            // passwordTextBox
            // 
            this.passwordTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.passwordTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.passwordTextBox.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.passwordTextBox.HighlightColor = System.Drawing.Color.FromArgb(0, 170, 229);
            this.passwordTextBox.Location = new System.Drawing.Point(180, 292);
            this.passwordTextBox.Name = "passwordTextBox";
            this.passwordTextBox.Padding = new System.Windows.Forms.Padding(2);
            this.passwordTextBox.Size = new System.Drawing.Size(354, 29);
            this.passwordTextBox.TabIndex = 5;
            // 
            // passwordLabel
            // 
            this.passwordLabel.AutoSize = true;
            this.passwordLabel.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.passwordLabel.Location = new System.Drawing.Point(176, 268);
            this.passwordLabel.Name = "passwordLabel";
            this.passwordLabel.Size = new System.Drawing.Size(76, 21);
            this.passwordLabel.TabIndex = 4;
            this.passwordLabel.Text = "&Password";
            // 
            // exitButton
            // 
            this.exitButton.FlatAppearance.BorderSize = 0;
            this.exitButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.exitButton.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.exitButton.Location = new System.Drawing.Point(39, 418);
            this.exitButton.Name = "exitButton";
            this.exitButton.Size = new System.Drawing.Size(120, 32);
            this.exitButton.TabIndex = 8;
            this.exitButton.Text = "&Exit";
            this.exitButton.UseVisualStyleBackColor = true;
            this.exitButton.Click += new System.EventHandler(this.exitButton_Click);
            // 
            // contentPanel
            // 
            this.contentPanel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.contentPanel.BackColor = System.Drawing.SystemColors.Window;
            this.contentPanel.Controls.Add(this.helpLinkLabel);
            this.contentPanel.Controls.Add(this.saveServerPictureBox);
            this.contentPanel.Controls.Add(this.rememberCheckbox);
            this.contentPanel.Controls.Add(this.azureAuthCheckbox);
            this.contentPanel.Controls.Add(this.label2);
            this.contentPanel.Controls.Add(this.label1);
            this.contentPanel.Controls.Add(this.logoHolder);
            this.contentPanel.Controls.Add(this.serverLabel);
            this.contentPanel.Controls.Add(this.serverComboBox);
            this.contentPanel.Controls.Add(this.userLabel);
            this.contentPanel.Controls.Add(this.userTextBox);
            this.contentPanel.Controls.Add(this.passwordLabel);
            this.contentPanel.Controls.Add(this.passwordTextBox);
            this.contentPanel.Controls.Add(this.exitButton);
            this.contentPanel.Controls.Add(this.loginButton);
            this.contentPanel.Location = new System.Drawing.Point(40, 105);
            this.contentPanel.Name = "contentPanel";
            this.contentPanel.Size = new System.Drawing.Size(570, 476);
            this.contentPanel.TabIndex = 10;
            // 
            // helpLinkLabel
            // 
            this.helpLinkLabel.AutoSize = true;
            this.helpLinkLabel.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.helpLinkLabel.Location = new System.Drawing.Point(446, 139);
            this.helpLinkLabel.Name = "helpLinkLabel";
            this.helpLinkLabel.Size = new System.Drawing.Size(88, 21);
            this.helpLinkLabel.TabIndex = 13;
            this.helpLinkLabel.TabStop = true;
            this.helpLinkLabel.Text = "Need help?";
            this.helpLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.HelpLinkLabel_LinkClicked);
            // 
            // rememberCheckbox
            // 
            this.rememberCheckbox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.rememberCheckbox.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.rememberCheckbox.Location = new System.Drawing.Point(180, 328);
            this.rememberCheckbox.Name = "rememberCheckbox";
            this.rememberCheckbox.Size = new System.Drawing.Size(354, 25);
            this.rememberCheckbox.TabIndex = 6;
            this.rememberCheckbox.Text = "Remember me next time";
            this.rememberCheckbox.UseVisualStyleBackColor = true;
            // 
            // azureAuthCheckbox
            // 
            this.azureAuthCheckbox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.azureAuthCheckbox.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.azureAuthCheckbox.Location = new System.Drawing.Point(180, 358);
            this.azureAuthCheckbox.Name = "azureAuthCheckbox";
            this.azureAuthCheckbox.Size = new System.Drawing.Size(354, 25);
            this.azureAuthCheckbox.TabIndex = 6;
            this.azureAuthCheckbox.Text = "Login using Azure / OpenId";
            this.azureAuthCheckbox.UseVisualStyleBackColor = true;
            this.azureAuthCheckbox.Click += new System.EventHandler(this.azureAuthCheckbox_Click);
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label2.Location = new System.Drawing.Point(0, 170);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(570, 2);
            this.label2.TabIndex = 11;
            this.label2.Text = "label2";
            // 
            // label1
            // 
            this.label1.Image = global::Elberix.Flow.Studio.Launcher.Properties.Resources.user1;
            this.label1.Location = new System.Drawing.Point(36, 202);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(85, 119);
            this.label1.TabIndex = 10;
            // 
            // logoHolder
            // 
            this.logoHolder.Image = global::Elberix.Flow.Studio.Launcher.Properties.Resources.flow_logo;
            this.logoHolder.Location = new System.Drawing.Point(36, 45);
            this.logoHolder.Name = "logoHolder";
            this.logoHolder.Size = new System.Drawing.Size(84, 84);
            this.logoHolder.TabIndex = 9;
            // 
            // headerPanel
            // 
            this.headerPanel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.headerPanel.BackColor = System.Drawing.Color.Transparent;
            this.headerPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.headerPanel.Controls.Add(this.installLabel);
            this.headerPanel.Controls.Add(this.headerLabel);
            this.headerPanel.Location = new System.Drawing.Point(40, 32);
            this.headerPanel.Name = "headerPanel";
            this.headerPanel.Size = new System.Drawing.Size(570, 74);
            this.headerPanel.TabIndex = 11;
            // 
            // installLabel
            // 
            this.installLabel.AutoSize = true;
            this.installLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.installLabel.Enabled = false;
            this.installLabel.Font = new System.Drawing.Font("Segoe UI Light", 26.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.installLabel.ForeColor = System.Drawing.Color.LightGray;
            this.installLabel.Location = new System.Drawing.Point(452, 18);
            this.installLabel.Name = "installLabel";
            this.installLabel.Size = new System.Drawing.Size(102, 47);
            this.installLabel.TabIndex = 1;
            this.installLabel.Text = "Install";
            this.installLabel.Click += new System.EventHandler(this.InstallLabelClick);
            // 
            // headerLabel
            // 
            this.headerLabel.AutoSize = true;
            this.headerLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.headerLabel.Font = new System.Drawing.Font("Segoe UI Light", 26.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.headerLabel.ForeColor = System.Drawing.Color.White;
            this.headerLabel.Location = new System.Drawing.Point(3, 18);
            this.headerLabel.Name = "headerLabel";
            this.headerLabel.Size = new System.Drawing.Size(102, 47);
            this.headerLabel.TabIndex = 0;
            this.headerLabel.Text = "Login";
            this.headerLabel.Click += new System.EventHandler(this.HeaderLabelClick);
            // 
            // LoginForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(634, 614);
            this.Controls.Add(this.headerPanel);
            this.Controls.Add(this.contentPanel);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(650, 650);
            this.Name = "LoginForm";
            this.Text = "Elberix Flow Classic Launcher";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.LoginFormLoad);
            this.Resize += new System.EventHandler(this.LoginFormResize);
            ((System.ComponentModel.ISupportInitialize)(this.saveServerPictureBox)).EndInit();
            this.contentPanel.ResumeLayout(false);
            this.contentPanel.PerformLayout();
            this.headerPanel.ResumeLayout(false);
            this.headerPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button loginButton;
        private ElbeRix.Controls.TextBoxControls.StyledControl serverComboBox;
        private System.Windows.Forms.Label serverLabel;
        private System.Windows.Forms.Label userLabel;
        private ElbeRix.Controls.TextBoxControls.StyledControl userTextBox;
        private ElbeRix.Controls.TextBoxControls.StyledControl passwordTextBox;
        private System.Windows.Forms.Label passwordLabel;
        private System.Windows.Forms.Button exitButton;
        private System.Windows.Forms.Panel contentPanel;
        private System.Windows.Forms.Panel headerPanel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label logoHolder;
        private System.Windows.Forms.Label label2;
        private ElbeRix.Controls.TextBoxControls.StyledCheckBox rememberCheckbox;
        private ElbeRix.Controls.TextBoxControls.StyledCheckBox azureAuthCheckbox;
        private System.Windows.Forms.PictureBox saveServerPictureBox;
        private System.Windows.Forms.Label installLabel;
        private System.Windows.Forms.Label headerLabel;
        private System.Windows.Forms.LinkLabel helpLinkLabel;
    }
}
