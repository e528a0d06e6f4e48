namespace ElbeRix.Flow.Installer.Controls
{
    partial class SingleComponentSelectorControl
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
            this.devComponent = new DevAge.Windows.Forms.DevAgeTextBoxButton();
            this.cbComponent = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // devComponent
            // 
            this.devComponent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.devComponent.BackColor = System.Drawing.Color.Transparent;
            this.devComponent.Location = new System.Drawing.Point(182, 1);
            this.devComponent.Name = "devComponent";
            this.devComponent.Size = new System.Drawing.Size(235, 20);
            this.devComponent.TabIndex = 5;
            // 
            // cbComponent
            // 
            this.cbComponent.AutoSize = true;
            this.cbComponent.Checked = true;
            this.cbComponent.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbComponent.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbComponent.Location = new System.Drawing.Point(3, 3);
            this.cbComponent.Name = "cbComponent";
            this.cbComponent.Size = new System.Drawing.Size(119, 17);
            this.cbComponent.TabIndex = 4;
            this.cbComponent.Text = "Component Name";
            this.cbComponent.UseVisualStyleBackColor = true;
            this.cbComponent.CheckedChanged += new System.EventHandler(this.cbComponent_CheckedChanged);
            // 
            // SingleComponentSelectorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.devComponent);
            this.Controls.Add(this.cbComponent);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "SingleComponentSelectorControl";
            this.Size = new System.Drawing.Size(420, 24);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevAge.Windows.Forms.DevAgeTextBoxButton devComponent;
        private System.Windows.Forms.CheckBox cbComponent;
    }
}
