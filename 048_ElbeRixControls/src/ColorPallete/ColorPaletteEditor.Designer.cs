using System.Drawing;
using System.Windows.Forms;
using ElbeRix.Controls.PropertyGrid;

namespace ElbeRix.Controls.ColorPallete
{
    partial class ColorPaletteEditor
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private ColorPalette colorPalette;
        private Label label1;
        private Label label2;
        private TextBoxContainer hexCodeTextBox;
        private TextBoxContainer rgbTextBox;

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
            this.label1 = new Label();
            this.label2 = new Label();
            this.colorPalette = new ColorPalette();
            this.hexCodeTextBox = new ElbeRix.Controls.PropertyGrid.TextBoxContainer();
            this.rgbTextBox = new ElbeRix.Controls.PropertyGrid.TextBoxContainer();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 28);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(14, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "#";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 51);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(30, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "RGB";
            // 
            // colorPalette
            // 
            this.colorPalette.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.colorPalette.BackColor = System.Drawing.Color.White;
            this.colorPalette.Location = new System.Drawing.Point(0, 0);
            this.colorPalette.Name = "colorPalette";
            this.colorPalette.MaxBoxesPerLine = 12;
            this.colorPalette.Size = new System.Drawing.Size(240, 20);
            this.colorPalette.TabIndex = 0;
            // 
            // hexCodeTextBox
            // 
            this.hexCodeTextBox.BackColor = System.Drawing.Color.White;
            this.hexCodeTextBox.Location = new System.Drawing.Point(30, 25);
            this.hexCodeTextBox.Name = "hexCodeTextBox";
            this.hexCodeTextBox.Size = new System.Drawing.Size(208, 20);
            this.hexCodeTextBox.TabIndex = 5;
            // 
            // rgbTextBox
            // 
            this.rgbTextBox.BackColor = System.Drawing.Color.White;
            this.rgbTextBox.Location = new System.Drawing.Point(30, 48);
            this.rgbTextBox.Name = "rgbTextBox";
            this.rgbTextBox.Size = new System.Drawing.Size(208, 20);
            this.rgbTextBox.TabIndex = 6;
            // 
            // ColorPaletteEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.rgbTextBox);
            this.Controls.Add(this.hexCodeTextBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.colorPalette);
            this.Name = "ColorPaletteEditor";
            this.Size = new System.Drawing.Size(240, 71);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
