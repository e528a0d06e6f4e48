namespace Elberix.Flow.Studio.Common.Forms
{
    partial class UserMessageExceptionFrom
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.messagePanel = new System.Windows.Forms.Panel();
            this.messageTextBox = new System.Windows.Forms.RichTextBox();
            this.okButton = new System.Windows.Forms.Button();
            this.detailsButton = new System.Windows.Forms.Button();
            this.detailsPanel = new System.Windows.Forms.Panel();
            this.detailsTextBox = new System.Windows.Forms.RichTextBox();
            this.technicalInfoPanel = new System.Windows.Forms.Panel();
            this.technicalInfoTextBox = new System.Windows.Forms.RichTextBox();
            this.technicalInfoButton = new System.Windows.Forms.Button();
            this.messagePanel.SuspendLayout();
            this.detailsPanel.SuspendLayout();
            this.technicalInfoPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // messagePanel
            // 
            this.messagePanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.messagePanel.BackColor = System.Drawing.SystemColors.Window;
            this.messagePanel.Controls.Add(this.messageTextBox);
            this.messagePanel.Location = new System.Drawing.Point(0, 0);
            this.messagePanel.Margin = new System.Windows.Forms.Padding(2);
            this.messagePanel.Name = "messagePanel";
            this.messagePanel.Size = new System.Drawing.Size(477, 48);
            this.messagePanel.TabIndex = 1;
            // 
            // messageTextBox
            // 
            this.messageTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.messageTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.messageTextBox.Location = new System.Drawing.Point(64, 25);
            this.messageTextBox.Margin = new System.Windows.Forms.Padding(2);
            this.messageTextBox.Name = "messageTextBox";
            this.messageTextBox.ReadOnly = true;
            this.messageTextBox.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.messageTextBox.Size = new System.Drawing.Size(380, 20);
            this.messageTextBox.TabIndex = 1;
            this.messageTextBox.Text = "";
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.okButton.Location = new System.Drawing.Point(379, 60);
            this.okButton.Margin = new System.Windows.Forms.Padding(2);
            this.okButton.MinimumSize = new System.Drawing.Size(68, 20);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(88, 26);
            this.okButton.TabIndex = 2;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            // 
            // detailsButton
            // 
            this.detailsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.detailsButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.detailsButton.Location = new System.Drawing.Point(10, 60);
            this.detailsButton.Margin = new System.Windows.Forms.Padding(2);
            this.detailsButton.Name = "detailsButton";
            this.detailsButton.Size = new System.Drawing.Size(88, 26);
            this.detailsButton.TabIndex = 3;
            this.detailsButton.Text = "Details";
            this.detailsButton.UseVisualStyleBackColor = true;
            this.detailsButton.Click += new System.EventHandler(this.detailsButton_Click);
            // 
            // detailsPanel
            // 
            this.detailsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.detailsPanel.Controls.Add(this.detailsTextBox);
            this.detailsPanel.Location = new System.Drawing.Point(0, 98);
            this.detailsPanel.Margin = new System.Windows.Forms.Padding(2);
            this.detailsPanel.Name = "detailsPanel";
            this.detailsPanel.Size = new System.Drawing.Size(477, 88);
            this.detailsPanel.TabIndex = 4;
            // 
            // detailsTextBox
            // 
            this.detailsTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.detailsTextBox.Location = new System.Drawing.Point(0, 0);
            this.detailsTextBox.Margin = new System.Windows.Forms.Padding(2);
            this.detailsTextBox.Name = "detailsTextBox";
            this.detailsTextBox.ReadOnly = true;
            this.detailsTextBox.Size = new System.Drawing.Size(477, 88);
            this.detailsTextBox.TabIndex = 0;
            this.detailsTextBox.TabStop = false;
            this.detailsTextBox.Text = "";
            // 
            // technicalInfoPanel
            // 
            this.technicalInfoPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.technicalInfoPanel.Controls.Add(this.technicalInfoTextBox);
            this.technicalInfoPanel.Location = new System.Drawing.Point(0, 236);
            this.technicalInfoPanel.Margin = new System.Windows.Forms.Padding(2);
            this.technicalInfoPanel.Name = "technicalInfoPanel";
            this.technicalInfoPanel.Size = new System.Drawing.Size(477, 88);
            this.technicalInfoPanel.TabIndex = 5;
            // 
            // technicalInfoTextBox
            // 
            this.technicalInfoTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.technicalInfoTextBox.Location = new System.Drawing.Point(0, 0);
            this.technicalInfoTextBox.Margin = new System.Windows.Forms.Padding(2);
            this.technicalInfoTextBox.Name = "technicalInfoTextBox";
            this.technicalInfoTextBox.ReadOnly = true;
            this.technicalInfoTextBox.Size = new System.Drawing.Size(477, 88);
            this.technicalInfoTextBox.TabIndex = 0;
            this.technicalInfoTextBox.TabStop = false;
            this.technicalInfoTextBox.Text = "";
            // 
            // technicalInfoButton
            // 
            this.technicalInfoButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.technicalInfoButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.technicalInfoButton.Location = new System.Drawing.Point(10, 198);
            this.technicalInfoButton.Margin = new System.Windows.Forms.Padding(2);
            this.technicalInfoButton.Name = "technicalInfoButton";
            this.technicalInfoButton.Size = new System.Drawing.Size(88, 26);
            this.technicalInfoButton.TabIndex = 6;
            this.technicalInfoButton.Text = "Tech info";
            this.technicalInfoButton.UseVisualStyleBackColor = true;
            this.technicalInfoButton.Click += new System.EventHandler(this.technicalInfoButton_Click);
            // 
            // UserMessageExceptionFrom
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.okButton;
            this.ClientSize = new System.Drawing.Size(476, 327);
            this.Controls.Add(this.technicalInfoButton);
            this.Controls.Add(this.technicalInfoPanel);
            this.Controls.Add(this.detailsPanel);
            this.Controls.Add(this.detailsButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.messagePanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UserMessageExceptionFrom";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Error";
            this.messagePanel.ResumeLayout(false);
            this.detailsPanel.ResumeLayout(false);
            this.technicalInfoPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel messagePanel;
        private System.Windows.Forms.RichTextBox messageTextBox;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button detailsButton;
        private System.Windows.Forms.Panel detailsPanel;
        private System.Windows.Forms.Panel technicalInfoPanel;
        private System.Windows.Forms.Button technicalInfoButton;
        private System.Windows.Forms.RichTextBox detailsTextBox;
        private System.Windows.Forms.RichTextBox technicalInfoTextBox;
    }
}
