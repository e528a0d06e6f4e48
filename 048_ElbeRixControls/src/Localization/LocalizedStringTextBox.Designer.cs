namespace ElbeRix.Controls.Localization
{
    partial class LocalizedStringTextBox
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
            this.defaultTranslationBox = new ElbeRix.Controls.Localization.TranslationTextBox();
            this.SuspendLayout();
            // 
            // defaultTranslationBox
            // 
            this.defaultTranslationBox.BackColor = System.Drawing.Color.White;
            this.defaultTranslationBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.defaultTranslationBox.Location = new System.Drawing.Point(0, 0);
            this.defaultTranslationBox.Name = "defaultTranslationBox";
            this.defaultTranslationBox.Size = new System.Drawing.Size(186, 27);
            this.defaultTranslationBox.TabIndex = 0;
            // 
            // LocalizedStringTextBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.defaultTranslationBox);
            this.Name = "LocalizedStringTextBox";
            this.Size = new System.Drawing.Size(186, 27);
            this.ResumeLayout(false);

        }

        #endregion

        private TranslationTextBox defaultTranslationBox;
    }
}
