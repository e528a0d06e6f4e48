using ElbeRix.Flow.Designer.CodeEditor;

namespace ElbeRix.Controls.Assignment
{
    partial class AssignmentRowEditorControl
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
            label1 = new System.Windows.Forms.Label();
            rvalueBox = new CodeEditorControl();
            panel1 = new System.Windows.Forms.Panel();
            nameBox = new ElbeRix.Controls.Variable.VariableNameTextBox();
            panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, (byte)0);
            label1.ForeColor = System.Drawing.Color.Black;
            label1.Location = new System.Drawing.Point(147, 4);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(16, 16);
            label1.TabIndex = 1;
            label1.Text = "=";
            // 
            // rvalueBox
            // 
            rvalueBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            rvalueBox.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)0);
            rvalueBox.HasBorder = false;
            rvalueBox.Location = new System.Drawing.Point(166, -1);
            rvalueBox.Name = "rvalueBox";
            rvalueBox.SelectionEnd = 0;
            rvalueBox.SelectionLength = 0;
            rvalueBox.SelectionStart = 0;
            rvalueBox.Size = new System.Drawing.Size(327, 24);
            rvalueBox.TabIndex = 2;
            rvalueBox.Tokenizer = new WordTokenizer();
            // 
            // panel1
            // 
            panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            panel1.BackColor = System.Drawing.Color.Silver;
            panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            panel1.Controls.Add(nameBox);
            panel1.Controls.Add(label1);
            panel1.Controls.Add(rvalueBox);
            panel1.Location = new System.Drawing.Point(0, 3);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(494, 24);
            panel1.TabIndex = 3;
            // 
            // nameBox
            // 
            nameBox.BackColor = System.Drawing.Color.White;
            nameBox.HasBorder = false;
            nameBox.Location = new System.Drawing.Point(-1, -1);
            nameBox.Name = "nameBox";
            nameBox.Size = new System.Drawing.Size(142, 24);
            nameBox.TabIndex = 3;
            nameBox.VariableType = ElbeRix.Flow.Engine.Model.Variables.WorkflowVariable.VariableType.Untyped;
            // 
            // AssignmentRowEditorControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(panel1);
            Name = "AssignmentRowEditorControl";
            Size = new System.Drawing.Size(497, 30);
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private CodeEditorControl rvalueBox;
        private System.Windows.Forms.Panel panel1;
        private ElbeRix.Controls.Variable.VariableNameTextBox nameBox;
    }
}
