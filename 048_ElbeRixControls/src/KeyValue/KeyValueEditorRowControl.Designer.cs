namespace ElbeRix.Controls.KeyValue
{
    partial class KeyValueEditorRowControl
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
            this.keyTextBox = new ElbeRix.Controls.TextBoxControls.CueTextBox();
            this.valueEditor = new ElbeRix.Flow.Designer.CodeEditor.CodeEditorControl();
            this.SuspendLayout();
            // 
            // keyTextBox
            // 
            this.keyTextBox.Cue = null;
            this.keyTextBox.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.keyTextBox.Location = new System.Drawing.Point(4, 3);
            this.keyTextBox.Name = "keyTextBox";
            this.keyTextBox.Size = new System.Drawing.Size(163, 23);
            this.keyTextBox.TabIndex = 0;
            // 
            // valueEditor
            // 
            this.valueEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.valueEditor.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.valueEditor.Location = new System.Drawing.Point(173, 3);
            this.valueEditor.Multiline = false;
            this.valueEditor.Name = "valueEditor";
            this.valueEditor.SelectionEnd = 0;
            this.valueEditor.SelectionLength = 0;
            this.valueEditor.SelectionStart = 0;
            this.valueEditor.Size = new System.Drawing.Size(215, 23);
            this.valueEditor.TabIndex = 1;
            this.valueEditor.Tokenizer = wordTokenizer1;
            this.valueEditor.WrapText = false;
            // 
            // KeyValueEditorRowControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.valueEditor);
            this.Controls.Add(this.keyTextBox);
            this.Name = "KeyValueEditorRowControl";
            this.Size = new System.Drawing.Size(391, 29);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private ElbeRix.Controls.TextBoxControls.CueTextBox keyTextBox;
        private ElbeRix.Flow.Designer.CodeEditor.CodeEditorControl valueEditor;

    }
}
