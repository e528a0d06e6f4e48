namespace ElbeRix.Controls.ColorPallete
{
    partial class ColorPicker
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColorPicker));
            this.rainbowImage = new System.Windows.Forms.PictureBox();
            this.colorPanel = new System.Windows.Forms.Panel();
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.hexcodeTextBox = new System.Windows.Forms.TextBox();
            this.hashtagLabel = new System.Windows.Forms.Label();
            this.gradientPicture = new System.Windows.Forms.PictureBox();
            this.textBoxRed = new System.Windows.Forms.TextBox();
            this.textBoxGreen = new System.Windows.Forms.TextBox();
            this.textBoxBlue = new System.Windows.Forms.TextBox();
            this.labelRed = new System.Windows.Forms.Label();
            this.labelGreen = new System.Windows.Forms.Label();
            this.labelBlue = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.rainbowImage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gradientPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // rainbowImage
            // 
            this.rainbowImage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.rainbowImage.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.rainbowImage.Image = ((System.Drawing.Image)(resources.GetObject("rainbowImage.Image")));
            this.rainbowImage.Location = new System.Drawing.Point(12, 306);
            this.rainbowImage.Name = "rainbowImage";
            this.rainbowImage.Size = new System.Drawing.Size(460, 25);
            this.rainbowImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.rainbowImage.TabIndex = 0;
            this.rainbowImage.TabStop = false;
            this.rainbowImage.Paint += new System.Windows.Forms.PaintEventHandler(this.rainbowImage_Paint);
            this.rainbowImage.MouseDown += new System.Windows.Forms.MouseEventHandler(this.rainbowImage_MouseDown);
            this.rainbowImage.MouseMove += new System.Windows.Forms.MouseEventHandler(this.rainbowImage_MouseMove);
            this.rainbowImage.MouseUp += new System.Windows.Forms.MouseEventHandler(this.rainbowImage_MouseUp);
            // 
            // colorPanel
            // 
            this.colorPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.colorPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.colorPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.colorPanel.Location = new System.Drawing.Point(481, 12);
            this.colorPanel.Name = "colorPanel";
            this.colorPanel.Size = new System.Drawing.Size(134, 118);
            this.colorPanel.TabIndex = 2;
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(549, 306);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(66, 25);
            this.cancelButton.TabIndex = 6;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.Location = new System.Drawing.Point(481, 306);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(66, 25);
            this.okButton.TabIndex = 4;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // hexcodeTextBox
            // 
            this.hexcodeTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Right)));
            this.hexcodeTextBox.Location = new System.Drawing.Point(541, 158);
            this.hexcodeTextBox.Name = "hexcodeTextBox";
            this.hexcodeTextBox.Size = new System.Drawing.Size(74, 25);
            this.hexcodeTextBox.TabIndex = 7;
            // 
            // hashtagLabel
            // 
            this.hashtagLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Right)));
            this.hashtagLabel.AutoSize = true;
            this.hashtagLabel.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.hashtagLabel.Location = new System.Drawing.Point(520, 158);
            this.hashtagLabel.Name = "hashtagLabel";
            this.hashtagLabel.Size = new System.Drawing.Size(23, 25);
            this.hashtagLabel.TabIndex = 8;
            this.hashtagLabel.Text = "#";
            // 
            // gradientPicture
            // 
            this.gradientPicture.Location = new System.Drawing.Point(12, 12);
            this.gradientPicture.Name = "gradientPicture";
            this.gradientPicture.Size = new System.Drawing.Size(460, 281);
            this.gradientPicture.TabIndex = 9;
            this.gradientPicture.TabStop = false;
            this.gradientPicture.Paint += new System.Windows.Forms.PaintEventHandler(this.gradientPicture_Paint);
            this.gradientPicture.MouseDown += new System.Windows.Forms.MouseEventHandler(this.gradientPicture_MouseDown);
            this.gradientPicture.MouseMove += new System.Windows.Forms.MouseEventHandler(this.gradientPicture_MouseMove);
            this.gradientPicture.MouseUp += new System.Windows.Forms.MouseEventHandler(this.gradientPicture_MouseUp);
            // 
            // textBoxRed
            // 
            this.textBoxRed.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxRed.Location = new System.Drawing.Point(541, 197);
            this.textBoxRed.Name = "textBoxRed";
            this.textBoxRed.Size = new System.Drawing.Size(74, 25);
            this.textBoxRed.TabIndex = 10;
            // 
            // textBoxGreen
            // 
            this.textBoxGreen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxGreen.Location = new System.Drawing.Point(541, 228);
            this.textBoxGreen.Name = "textBoxGreen";
            this.textBoxGreen.Size = new System.Drawing.Size(74, 25);
            this.textBoxGreen.TabIndex = 11;
            // 
            // textBoxBlue
            // 
            this.textBoxBlue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxBlue.Location = new System.Drawing.Point(541, 259);
            this.textBoxBlue.Name = "textBoxBlue";
            this.textBoxBlue.Size = new System.Drawing.Size(74, 25);
            this.textBoxBlue.TabIndex = 12;
            // 
            // labelRed
            // 
            this.labelRed.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Right)));
            this.labelRed.AutoSize = true;
            this.labelRed.Font = new System.Drawing.Font("Segoe UI", 11.25F);
            this.labelRed.Location = new System.Drawing.Point(521, 200);
            this.labelRed.Name = "labelRed";
            this.labelRed.Size = new System.Drawing.Size(21, 20);
            this.labelRed.TabIndex = 14;
            this.labelRed.Text = "R:";
            // 
            // labelGreen
            // 
            this.labelGreen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Right)));
            this.labelGreen.AutoSize = true;
            this.labelGreen.Font = new System.Drawing.Font("Segoe UI", 11.25F);
            this.labelGreen.Location = new System.Drawing.Point(520, 231);
            this.labelGreen.Name = "labelGreen";
            this.labelGreen.Size = new System.Drawing.Size(22, 20);
            this.labelGreen.TabIndex = 14;
            this.labelGreen.Text = "G:";
            // 
            // labelBlue
            // 
            this.labelBlue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Right)));
            this.labelBlue.AutoSize = true;
            this.labelBlue.Font = new System.Drawing.Font("Segoe UI", 11.25F);
            this.labelBlue.Location = new System.Drawing.Point(521, 262);
            this.labelBlue.Name = "labelBlue";
            this.labelBlue.Size = new System.Drawing.Size(21, 20);
            this.labelBlue.TabIndex = 14;
            this.labelBlue.Text = "B:";
            // 
            // ColorPicker
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(627, 341);
            this.Controls.Add(this.textBoxBlue);
            this.Controls.Add(this.textBoxGreen);
            this.Controls.Add(this.textBoxRed);
            this.Controls.Add(this.hexcodeTextBox);
            this.Controls.Add(this.labelBlue);
            this.Controls.Add(this.labelGreen);
            this.Controls.Add(this.labelRed);
            this.Controls.Add(this.gradientPicture);
            this.Controls.Add(this.hashtagLabel);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.colorPanel);
            this.Controls.Add(this.rainbowImage);
            this.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.Name = "ColorPicker";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "ColorPicker";
            this.SizeChanged += new System.EventHandler(this.ColorPickerForm_SizeChanged);
            ((System.ComponentModel.ISupportInitialize)(this.rainbowImage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gradientPicture)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.PictureBox rainbowImage;
        private System.Windows.Forms.Panel colorPanel;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.TextBox hexcodeTextBox;
        private System.Windows.Forms.Label hashtagLabel;
        private System.Windows.Forms.PictureBox gradientPicture;
        private System.Windows.Forms.TextBox textBoxRed;
        private System.Windows.Forms.TextBox textBoxGreen;
        private System.Windows.Forms.TextBox textBoxBlue;
        private System.Windows.Forms.Label labelRed;
        private System.Windows.Forms.Label labelGreen;
        private System.Windows.Forms.Label labelBlue;
    }
}
