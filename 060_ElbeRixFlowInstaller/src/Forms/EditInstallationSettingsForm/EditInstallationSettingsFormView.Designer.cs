namespace ElbeRix.Flow.Installer.Forms.EditInstallationSettingsForm
{
    partial class EditInstallationSettingsFormView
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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tbBlockFlowStudioRequestsExcept = new System.Windows.Forms.TextBox();
            this.cbBlockFlowStudioRequests = new System.Windows.Forms.CheckBox();
            this.lbBlockFlowStudioRequests = new System.Windows.Forms.Label();
            this.btCancelButton = new ElbeRix.Controls.Localization.TextOnlyButton();
            this.btSaveButton = new ElbeRix.Controls.Localization.TextOnlyButton();
            this.cbForceLogin = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // tbBlockFlowStudioRequestsExcept
            // 
            this.tbBlockFlowStudioRequestsExcept.Location = new System.Drawing.Point(12, 83);
            this.tbBlockFlowStudioRequestsExcept.Multiline = true;
            this.tbBlockFlowStudioRequestsExcept.Name = "tbBlockFlowStudioRequestsExcept";
            this.tbBlockFlowStudioRequestsExcept.Size = new System.Drawing.Size(369, 38);
            this.tbBlockFlowStudioRequestsExcept.TabIndex = 0;
            this.tbBlockFlowStudioRequestsExcept.Visible = false;
            // 
            // cbBlockFlowStudioRequests
            // 
            this.cbBlockFlowStudioRequests.AutoSize = true;
            this.cbBlockFlowStudioRequests.Location = new System.Drawing.Point(12, 39);
            this.cbBlockFlowStudioRequests.Name = "cbBlockFlowStudioRequests";
            this.cbBlockFlowStudioRequests.Size = new System.Drawing.Size(359, 21);
            this.cbBlockFlowStudioRequests.TabIndex = 1;
            this.cbBlockFlowStudioRequests.Text = "Block Flow Studio requests outside the local network";
            this.cbBlockFlowStudioRequests.UseVisualStyleBackColor = true;
            this.cbBlockFlowStudioRequests.CheckedChanged += new System.EventHandler(this.cbBlockFlowStudioRequests_CheckedChanged);
            // 
            // lbBlockFlowStudioRequests
            // 
            this.lbBlockFlowStudioRequests.AutoSize = true;
            this.lbBlockFlowStudioRequests.Location = new System.Drawing.Point(12, 63);
            this.lbBlockFlowStudioRequests.Name = "lbBlockFlowStudioRequests";
            this.lbBlockFlowStudioRequests.Size = new System.Drawing.Size(363, 17);
            this.lbBlockFlowStudioRequests.TabIndex = 2;
            this.lbBlockFlowStudioRequests.Text = "Exception list - put IP addresses separated by comma \",\"";
            this.lbBlockFlowStudioRequests.Visible = false;
            // 
            // btCancelButton
            // 
            this.btCancelButton.ActiveForeColor = System.Drawing.Color.Black;
            this.btCancelButton.DisabledForeColor = System.Drawing.Color.LightGray;
            this.btCancelButton.DrawLines = false;
            this.btCancelButton.ForeColor = System.Drawing.Color.Gray;
            this.btCancelButton.HoverForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            this.btCancelButton.Location = new System.Drawing.Point(225, 135);
            this.btCancelButton.Name = "btCancelButton";
            this.btCancelButton.SelectedTab = false;
            this.btCancelButton.Size = new System.Drawing.Size(75, 23);
            this.btCancelButton.TabIndex = 3;
            this.btCancelButton.Text = "Cancel";
            this.btCancelButton.Click += new System.EventHandler(this.btCancelButton_Click);
            // 
            // btSaveButton
            // 
            this.btSaveButton.ActiveForeColor = System.Drawing.Color.Black;
            this.btSaveButton.DisabledForeColor = System.Drawing.Color.LightGray;
            this.btSaveButton.DrawLines = false;
            this.btSaveButton.ForeColor = System.Drawing.Color.Gray;
            this.btSaveButton.HoverForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            this.btSaveButton.Location = new System.Drawing.Point(306, 135);
            this.btSaveButton.Name = "btSaveButton";
            this.btSaveButton.SelectedTab = false;
            this.btSaveButton.Size = new System.Drawing.Size(75, 23);
            this.btSaveButton.TabIndex = 4;
            this.btSaveButton.Text = "Save";
            this.btSaveButton.Click += new System.EventHandler(this.btSaveButton_Click);
            // 
            // cbForceLogin
            // 
            this.cbForceLogin.AutoSize = true;
            this.cbForceLogin.Location = new System.Drawing.Point(12, 12);
            this.cbForceLogin.Name = "cbForceLogin";
            this.cbForceLogin.Size = new System.Drawing.Size(138, 21);
            this.cbForceLogin.TabIndex = 5;
            this.cbForceLogin.Text = "Force Login";
            this.cbForceLogin.UseVisualStyleBackColor = true;
            // 
            // EditInstallationSettingsFormView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(399, 165);
            this.Controls.Add(this.cbForceLogin);
            this.Controls.Add(this.btSaveButton);
            this.Controls.Add(this.btCancelButton);
            this.Controls.Add(this.lbBlockFlowStudioRequests);
            this.Controls.Add(this.cbBlockFlowStudioRequests);
            this.Controls.Add(this.tbBlockFlowStudioRequestsExcept);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditInstallationSettingsFormView";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Edit Installation Settings";
            this.Load += new System.EventHandler(this.BlockFlowStudioRequestsFormView_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.TextBox tbBlockFlowStudioRequestsExcept;
        private System.Windows.Forms.CheckBox cbBlockFlowStudioRequests;
        private System.Windows.Forms.Label lbBlockFlowStudioRequests;
        private ElbeRix.Controls.Localization.TextOnlyButton btCancelButton;
        private ElbeRix.Controls.Localization.TextOnlyButton btSaveButton;
        private System.Windows.Forms.CheckBox cbForceLogin;
    }
    #endregion
}
