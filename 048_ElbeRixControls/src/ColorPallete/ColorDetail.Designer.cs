using ElbeRix.Controls.PropertyGrid;

namespace ElbeRix.Controls.ColorPallete
{
    partial class ColorDetail
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private TextBoxContainer hexCodeTextBox;
        private System.Windows.Forms.Label hashtagText;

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
            this.hashtagText = new System.Windows.Forms.Label();
            this.hexCodeTextBox = new ElbeRix.Controls.PropertyGrid.TextBoxContainer();
            this.SuspendLayout();
            // 
            // hashtagText
            // 
            this.hashtagText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.hashtagText.AutoSize = true;
            this.hashtagText.Font = new System.Drawing.Font("Segoe UI", 14.25F);
            this.hashtagText.Location = new System.Drawing.Point(83, 15);
            this.hashtagText.Name = "hashtagText";
            this.hashtagText.Size = new System.Drawing.Size(23, 25);
            this.hashtagText.TabIndex = 0;
            this.hashtagText.Text = "#";
            // 
            // hexCodeTextBox
            // 
            this.hexCodeTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.hexCodeTextBox.BackColor = System.Drawing.Color.White;
            this.hexCodeTextBox.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.hexCodeTextBox.Location = new System.Drawing.Point(115, 0);
            this.hexCodeTextBox.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.hexCodeTextBox.Name = "hexCodeTextBox";
            this.hexCodeTextBox.Size = new System.Drawing.Size(105, 74);
            this.hexCodeTextBox.TabIndex = 1;
            // 
            // ColorDetail
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.hexCodeTextBox);
            this.Controls.Add(this.hashtagText);
            this.Name = "ColorDetail";
            this.Size = new System.Drawing.Size(223, 74);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
