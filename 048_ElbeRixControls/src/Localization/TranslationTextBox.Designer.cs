namespace ElbeRix.Controls.Localization
{
    partial class TranslationTextBox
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
        	ElbeRix.Flow.Designer.CodeEditor.WordTokenizer wordTokenizer1 = new ElbeRix.Flow.Designer.CodeEditor.WordTokenizer();
        	this.langLabel = new System.Windows.Forms.Label();
        	this.editor = new ElbeRix.Flow.Designer.CodeEditor.CodeEditorControl();
        	this.setAllButton = new global::ElbeRix.Controls.Localization.TextOnlyButton();
        	this.SuspendLayout();
        	// 
        	// langLabel
        	// 
        	this.langLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
        	this.langLabel.AutoSize = true;
        	this.langLabel.Font = new System.Drawing.Font("Segoe UI Black", 6.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        	this.langLabel.ForeColor = System.Drawing.Color.DarkGray;
        	this.langLabel.Location = new System.Drawing.Point(3, 6);
        	this.langLabel.Name = "langLabel";
        	this.langLabel.Size = new System.Drawing.Size(17, 12);
        	this.langLabel.TabIndex = 1;
        	this.langLabel.Text = "EN";
        	// 
        	// editor
        	// 
        	this.editor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
        	this.editor.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
        	this.editor.HasBorder = false;
        	this.editor.IsEditable = true;
        	this.editor.Location = new System.Drawing.Point(28, 1);
        	this.editor.Multiline = false;
        	this.editor.Name = "editor";
        	this.editor.SelectionEnd = 0;
        	this.editor.SelectionLength = 0;
        	this.editor.SelectionStart = 0;
        	this.editor.Size = new System.Drawing.Size(237, 23);
        	this.editor.TabIndex = 0;
        	this.editor.Tokenizer = wordTokenizer1;
        	this.editor.WrapText = false;
        	// 
        	// setAllButton
        	// 
        	this.setAllButton.ActiveForeColor = System.Drawing.Color.Black;
        	this.setAllButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
        	this.setAllButton.DisabledForeColor = System.Drawing.Color.LightGray;
        	this.setAllButton.Font = new System.Drawing.Font("Segoe UI Black", 6.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        	this.setAllButton.ForeColor = System.Drawing.Color.DarkGray;
        	this.setAllButton.HoverForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
        	this.setAllButton.Location = new System.Drawing.Point(226, 1);
        	this.setAllButton.Name = "setAllButton";
        	this.setAllButton.Size = new System.Drawing.Size(39, 23);
        	this.setAllButton.TabIndex = 2;
        	this.setAllButton.Text = "SET ALL";
        	this.setAllButton.Visible = false;
        	this.setAllButton.Click += new System.EventHandler(this.setAllButton_Click);
        	// 
        	// TranslationTextBox
        	// 
        	this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        	this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        	this.BackColor = System.Drawing.Color.White;
        	this.Controls.Add(this.setAllButton);
        	this.Controls.Add(this.langLabel);
        	this.Controls.Add(this.editor);
        	this.Name = "TranslationTextBox";
        	this.Size = new System.Drawing.Size(268, 25);
        	this.ResumeLayout(false);
        	this.PerformLayout();
        }
        #endregion

        private ElbeRix.Flow.Designer.CodeEditor.CodeEditorControl editor;
        private System.Windows.Forms.Label langLabel;
        private TextOnlyButton setAllButton;
    }
}
