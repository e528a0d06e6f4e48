namespace ElbeRix.Flow.Connector.Rest.ProjectTool
{
    partial class TransformModel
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
            this.panelScintilla = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonTestCompile = new ElbeRix.Controls.Localization.TextOnlyButton();
            this.panelScintilla.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelScintilla
            // 
            this.panelScintilla.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelScintilla.Controls.Add(this.panel2);
            this.panelScintilla.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelScintilla.Location = new System.Drawing.Point(0, 0);
            this.panelScintilla.Name = "panelScintilla";
            this.panelScintilla.Size = new System.Drawing.Size(975, 759);
            this.panelScintilla.TabIndex = 2;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.label1);
            this.panel2.Controls.Add(this.buttonTestCompile);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 734);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(973, 23);
            this.panel2.TabIndex = 10;
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Right;
            this.label1.Location = new System.Drawing.Point(758, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(215, 23);
            this.label1.TabIndex = 4;
            this.label1.Text = "Code must be compliant with C# 5";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // buttonTestCompile
            // 
            this.buttonTestCompile.ActiveForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(64)))));
            this.buttonTestCompile.DisabledForeColor = System.Drawing.Color.LightGray;
            this.buttonTestCompile.Dock = System.Windows.Forms.DockStyle.Left;
            this.buttonTestCompile.DrawLines = false;
            this.buttonTestCompile.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonTestCompile.ForeColor = System.Drawing.Color.Gray;
            this.buttonTestCompile.HoverForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            this.buttonTestCompile.Location = new System.Drawing.Point(0, 0);
            this.buttonTestCompile.Name = "buttonTestCompile";
            this.buttonTestCompile.SelectedTab = false;
            this.buttonTestCompile.Size = new System.Drawing.Size(140, 23);
            this.buttonTestCompile.TabIndex = 3;
            this.buttonTestCompile.Text = "TEST COMPILE";
            this.buttonTestCompile.Click += new System.EventHandler(this.buttonTestCompile_Click);
            // 
            // TransformModel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.panelScintilla);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.Name = "TransformModel";
            this.Size = new System.Drawing.Size(975, 759);
            this.panelScintilla.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel panelScintilla;
        private System.Windows.Forms.Panel panel2;
        private ElbeRix.Controls.Localization.TextOnlyButton buttonTestCompile;
        private System.Windows.Forms.Label label1;
    }
}
