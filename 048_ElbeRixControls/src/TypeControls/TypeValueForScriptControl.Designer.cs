namespace ElbeRix.Controls.TypeControls
{
    partial class TypeValueForScriptControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.typeControl = new ElbeRix.Controls.TypeControls.TypeControl();
            this.scriptControl = new ElbeRix.Controls.TypeControls.ScriptControl();
            this.SuspendLayout();
            // 
            // typeControl
            // 
            this.typeControl.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.typeControl.Location = new System.Drawing.Point(310, 0);
            this.typeControl.Name = "typeControl";
            this.typeControl.Size = new System.Drawing.Size(300, 23);
            this.typeControl.TabIndex = 1;
            // 
            // scriptControl
            // 
            this.scriptControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.scriptControl.BackColor = System.Drawing.Color.White;
            this.scriptControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.scriptControl.Location = new System.Drawing.Point(0, 0);
            this.scriptControl.Name = "scriptControl";
            this.scriptControl.Size = new System.Drawing.Size(300, 23);
            this.scriptControl.TabIndex = 0;
            this.scriptControl.VariableSpace = null;
            // 
            // TypeValueForScriptControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.typeControl);
            this.Controls.Add(this.scriptControl);
            this.Name = "TypeValueForScriptControl";
            this.Size = new System.Drawing.Size(610, 23);
            this.ResumeLayout(false);
        }

        private ScriptControl scriptControl;
        private TypeControl typeControl;
    }
}
