namespace ElbeRix.Controls.Paging
{
    partial class PagingControl3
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
            this._pageNumLabel = new System.Windows.Forms.Label();
            this._goLastButton = new ElbeRix.Controls.NoFocusButton();
            this._goNextButton = new ElbeRix.Controls.NoFocusButton();
            this._goPreviousButton = new ElbeRix.Controls.NoFocusButton();
            this._goFirstButton = new ElbeRix.Controls.NoFocusButton();
            this.SuspendLayout();
            // 
            // _pageNumLabel
            // 
            this._pageNumLabel.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._pageNumLabel.Location = new System.Drawing.Point(62, 6);
            this._pageNumLabel.Name = "_pageNumLabel";
            this._pageNumLabel.Size = new System.Drawing.Size(65, 23);
            this._pageNumLabel.TabIndex = 4;
            this._pageNumLabel.Text = "XXX/YYY";
            this._pageNumLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // _goLastButton
            // 
            this._goLastButton.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this._goLastButton.FlatAppearance.BorderSize = 0;
            this._goLastButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._goLastButton.Font = new System.Drawing.Font("Segoe UI", 8.75F);
            this._goLastButton.Location = new System.Drawing.Point(158, 3);
            this._goLastButton.Name = "_goLastButton";
            this._goLastButton.Size = new System.Drawing.Size(28, 28);
            this._goLastButton.TabIndex = 3;
            this._goLastButton.Text = ">>";
            this._goLastButton.UseVisualStyleBackColor = true;
            this._goLastButton.Click += new System.EventHandler(this.goLastButton_Click);
            // 
            // _goNextButton
            // 
            this._goNextButton.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this._goNextButton.FlatAppearance.BorderSize = 0;
            this._goNextButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._goNextButton.Font = new System.Drawing.Font("Segoe UI", 8.75F);
            this._goNextButton.Location = new System.Drawing.Point(129, 3);
            this._goNextButton.Name = "_goNextButton";
            this._goNextButton.Size = new System.Drawing.Size(28, 28);
            this._goNextButton.TabIndex = 2;
            this._goNextButton.Text = ">";
            this._goNextButton.UseVisualStyleBackColor = true;
            this._goNextButton.Click += new System.EventHandler(this.goNextButton_Click);
            // 
            // _goPreviousButton
            // 
            this._goPreviousButton.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this._goPreviousButton.FlatAppearance.BorderSize = 0;
            this._goPreviousButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._goPreviousButton.Font = new System.Drawing.Font("Segoe UI", 8.75F);
            this._goPreviousButton.Location = new System.Drawing.Point(32, 3);
            this._goPreviousButton.Name = "_goPreviousButton";
            this._goPreviousButton.Size = new System.Drawing.Size(28, 28);
            this._goPreviousButton.TabIndex = 1;
            this._goPreviousButton.Text = "<";
            this._goPreviousButton.UseVisualStyleBackColor = true;
            this._goPreviousButton.Click += new System.EventHandler(this.goPreviousButton_Click);
            // 
            // _goFirstButton
            // 
            this._goFirstButton.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this._goFirstButton.FlatAppearance.BorderSize = 0;
            this._goFirstButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._goFirstButton.Font = new System.Drawing.Font("Segoe UI", 8.75F);
            this._goFirstButton.Location = new System.Drawing.Point(3, 3);
            this._goFirstButton.Name = "_goFirstButton";
            this._goFirstButton.Size = new System.Drawing.Size(28, 28);
            this._goFirstButton.TabIndex = 0;
            this._goFirstButton.Text = "<<";
            this._goFirstButton.UseVisualStyleBackColor = true;
            this._goFirstButton.Click += new System.EventHandler(this.goFirstButton_Click);
            // 
            // PagingControl3
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._pageNumLabel);
            this.Controls.Add(this._goLastButton);
            this.Controls.Add(this._goNextButton);
            this.Controls.Add(this._goPreviousButton);
            this.Controls.Add(this._goFirstButton);
            this.Name = "PagingControl3";
            this.Size = new System.Drawing.Size(191, 35);
            this.ResumeLayout(false);

        }

        #endregion

        private NoFocusButton _goFirstButton;
        private NoFocusButton _goPreviousButton;
        private NoFocusButton _goLastButton;
        private NoFocusButton _goNextButton;
        private System.Windows.Forms.Label _pageNumLabel;
    }
}
