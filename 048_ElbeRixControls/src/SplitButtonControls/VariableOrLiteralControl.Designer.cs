namespace ElbeRix.Controls.SplitButtonControls
{
    partial class VariableOrLiteralControl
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
            this.textBox = new System.Windows.Forms.TextBox();
            this.variableBrowser = new ElbeRix.Controls.Variable.VariableBrowserControl();
            this.typeButton = new wyDay.Controls.SplitButton();
            this.SuspendLayout();
            // 
            // textBox
            // 
            this.textBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.textBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.textBox.Location = new System.Drawing.Point(40, 3);
            this.textBox.Name = "textBox";
            this.textBox.Size = new System.Drawing.Size(261, 16);
            this.textBox.TabIndex = 2;
            // 
            // variableBrowser
            // 
            this.variableBrowser.AllWhite = true;
            this.variableBrowser.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.variableBrowser.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.variableBrowser.Location = new System.Drawing.Point(44, -1);
            this.variableBrowser.Name = "variableBrowser";
            this.variableBrowser.Size = new System.Drawing.Size(260, 22);
            this.variableBrowser.TabIndex = 1;
            this.variableBrowser.Visible = false;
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
            this.typeButton.Image = ElbeRix.Resource.Properties.NcResources.literalvalue;
            this.typeButton.Location = new System.Drawing.Point(-2, -2);
            this.typeButton.Name = "typeButton";
            this.typeButton.Size = new System.Drawing.Size(40, 27);
            this.typeButton.TabIndex = 0;
            this.typeButton.UseVisualStyleBackColor = false;
            // 
            // VariableOrLiteralControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.textBox);
            this.Controls.Add(this.variableBrowser);
            this.Controls.Add(this.typeButton);
            this.Name = "VariableOrLiteralControl";
            this.Size = new System.Drawing.Size(304, 21);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private wyDay.Controls.SplitButton typeButton;
        private ElbeRix.Controls.Variable.VariableBrowserControl variableBrowser;
        private System.Windows.Forms.TextBox textBox;
    }
}
