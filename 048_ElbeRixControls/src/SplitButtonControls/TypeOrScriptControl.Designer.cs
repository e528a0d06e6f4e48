namespace ElbeRix.Controls.SplitButtonControls
{
    partial class TypeOrScriptControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TypeOrScriptControl));
            this.typeButton = new wyDay.Controls.SplitButton();
            this.typeControlPanel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // typeButton
            // 
            this.typeButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.typeButton.AutoSize = true;
            this.typeButton.BackColor = System.Drawing.Color.White;
            this.typeButton.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.typeButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.MediumTurquoise;
            this.typeButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.PaleTurquoise;
            this.typeButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.typeButton.Image = ((System.Drawing.Image)(resources.GetObject("typeButton.Image")));
            this.typeButton.Location = new System.Drawing.Point(-2, -2);
            this.typeButton.Name = "typeButton";
            this.typeButton.Size = new System.Drawing.Size(40, 25);
            this.typeButton.TabIndex = 0;
            this.typeButton.UseVisualStyleBackColor = false;
            // 
            // typeControlPanel
            // 
            this.typeControlPanel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.typeControlPanel.Location = new System.Drawing.Point(38, 0);
            this.typeControlPanel.Name = "typeControlPanel";
            this.typeControlPanel.Size = new System.Drawing.Size(287, 21);
            this.typeControlPanel.TabIndex = 1;
            // 
            // TypeOrScriptControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.typeControlPanel);
            this.Controls.Add(this.typeButton);
            this.Name = "TypeOrScriptControl";
            this.Size = new System.Drawing.Size(325, 21);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private wyDay.Controls.SplitButton typeButton;
        private System.Windows.Forms.Panel typeControlPanel;
    }
}
