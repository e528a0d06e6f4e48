using System.Drawing;

namespace ElbeRix.Flow.Connector.UI
{
    partial class ConnectorMgmtForm
    {
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.panelMgmtUI = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.panelMgmtUI.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelMgmtUI
            // 
            this.panelMgmtUI.Controls.Add(this.label1);
            this.panelMgmtUI.Controls.Add(this.progressBar1);
            this.panelMgmtUI.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelMgmtUI.Location = new System.Drawing.Point(0, 0);
            this.panelMgmtUI.Name = "panelMgmtUI";
            this.panelMgmtUI.Size = new System.Drawing.Size(1633, 787);
            this.panelMgmtUI.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(672, 100);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(73, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Please wait...";
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(603, 132);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(225, 26);
            this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.progressBar1.TabIndex = 0;
            // 
            // ConnectorMgmtForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1633, 787);
            this.ControlBox = false;
            this.Controls.Add(this.panelMgmtUI);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,0);
            this.Name = "ConnectorMgmtForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Connector management";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ConnectorMgmtForm_FormClosing);
            this.Shown += new System.EventHandler(this.ConnectorMgmtForm_Shown);
            this.panelMgmtUI.ResumeLayout(false);
            this.panelMgmtUI.PerformLayout();
            this.ResumeLayout(false);

        }
        
        #endregion
        
        #region Dispose
        /// <summary>
        /// Rensa alla resurser som används.
        /// </summary>
        /// <param name="disposing">sant om hanterade resurser ska elimineras. false i annat fall</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        private System.Windows.Forms.Panel panelMgmtUI;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ProgressBar progressBar1;
    }
}
