using ElbeRix.Flow.Installer.Controls.Portal2Controls;
using ElbeRix.Framework.Diagnostic.Log;

namespace ElbeRix.Flow.Installer.Forms.ComponentForms
{
    partial class ComponentManagementForm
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
        private void InitializeComponent(INcLogger logger)
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ComponentManagementForm));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.stepInfoLabel = new System.Windows.Forms.Label();
            this.stepTitleLabel = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.portal2InstallControl = new Portal2InstallControl(logger);
            this.panel3 = new System.Windows.Forms.Panel();
            this.rightNavButton = new ElbeRix.Controls.Localization.TextOnlyButton();
            this.installButton = new ElbeRix.Controls.Localization.TextOnlyButton();
            this.leftNavButton = new ElbeRix.Controls.Localization.TextOnlyButton();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel3, 0, 2);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(496, 531);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(241)))), ((int)(((byte)(255)))));
            this.panel1.Controls.Add(this.stepInfoLabel);
            this.panel1.Controls.Add(this.stepTitleLabel);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(496, 60);
            this.panel1.TabIndex = 0;
            // 
            // stepInfoLabel
            // 
            this.stepInfoLabel.AutoSize = true;
            this.stepInfoLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.stepInfoLabel.ForeColor = System.Drawing.SystemColors.GrayText;
            this.stepInfoLabel.Location = new System.Drawing.Point(15, 34);
            this.stepInfoLabel.Name = "stepInfoLabel";
            this.stepInfoLabel.Size = new System.Drawing.Size(225, 13);
            this.stepInfoLabel.TabIndex = 12;
            this.stepInfoLabel.Text = "Portal 2 installation and management step";
            // 
            // stepTitleLabel
            // 
            this.stepTitleLabel.AutoSize = true;
            this.stepTitleLabel.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.stepTitleLabel.Location = new System.Drawing.Point(12, 9);
            this.stepTitleLabel.Name = "stepTitleLabel";
            this.stepTitleLabel.Size = new System.Drawing.Size(193, 25);
            this.stepTitleLabel.TabIndex = 0;
            this.stepTitleLabel.Text = "Portal 2 Management";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.portal2InstallControl);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 60);
            this.panel2.Margin = new System.Windows.Forms.Padding(0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(496, 431);
            this.panel2.TabIndex = 13;
            // 
            // portal2InstallControl
            // 
            this.portal2InstallControl.BackColor = System.Drawing.SystemColors.Window;
            this.portal2InstallControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.portal2InstallControl.Location = new System.Drawing.Point(0, 0);
            this.portal2InstallControl.Margin = new System.Windows.Forms.Padding(0);
            this.portal2InstallControl.Name = "portal2InstallControl";
            this.portal2InstallControl.Size = new System.Drawing.Size(496, 431);
            this.portal2InstallControl.TabIndex = 1;
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.SystemColors.Control;
            this.panel3.Controls.Add(this.rightNavButton);
            this.panel3.Controls.Add(this.installButton);
            this.panel3.Controls.Add(this.leftNavButton);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(0, 491);
            this.panel3.Margin = new System.Windows.Forms.Padding(0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(496, 40);
            this.panel3.TabIndex = 14;
            // 
            // rightNavButton
            // 
            this.rightNavButton.ActiveForeColor = System.Drawing.Color.Black;
            this.rightNavButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rightNavButton.DisabledForeColor = System.Drawing.Color.LightGray;
            this.rightNavButton.DrawLines = false;
            this.rightNavButton.ForeColor = System.Drawing.Color.Gray;
            this.rightNavButton.HoverForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            this.rightNavButton.Location = new System.Drawing.Point(405, 3);
            this.rightNavButton.Margin = new System.Windows.Forms.Padding(0);
            this.rightNavButton.Name = "rightNavButton";
            this.rightNavButton.SelectedTab = false;
            this.rightNavButton.Size = new System.Drawing.Size(88, 34);
            this.rightNavButton.TabIndex = 2;
            this.rightNavButton.Text = "Next";
            this.rightNavButton.Click += new System.EventHandler(this.RightNavButton_Click);
            // 
            // installButton
            // 
            this.installButton.ActiveForeColor = System.Drawing.Color.Black;
            this.installButton.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.installButton.DisabledForeColor = System.Drawing.Color.LightGray;
            this.installButton.DrawLines = false;
            this.installButton.ForeColor = System.Drawing.Color.Gray;
            this.installButton.HoverForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            this.installButton.Location = new System.Drawing.Point(204, 3);
            this.installButton.Margin = new System.Windows.Forms.Padding(0);
            this.installButton.Name = "installButton";
            this.installButton.SelectedTab = false;
            this.installButton.Size = new System.Drawing.Size(94, 34);
            this.installButton.TabIndex = 1;
            this.installButton.Text = "Install";
            this.installButton.Click += new System.EventHandler(this.InstallButton_Click);
            // 
            // leftNavButton
            // 
            this.leftNavButton.ActiveForeColor = System.Drawing.Color.Black;
            this.leftNavButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.leftNavButton.DisabledForeColor = System.Drawing.Color.LightGray;
            this.leftNavButton.DrawLines = false;
            this.leftNavButton.ForeColor = System.Drawing.Color.Gray;
            this.leftNavButton.HoverForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            this.leftNavButton.Location = new System.Drawing.Point(9, 3);
            this.leftNavButton.Margin = new System.Windows.Forms.Padding(0);
            this.leftNavButton.Name = "leftNavButton";
            this.leftNavButton.SelectedTab = false;
            this.leftNavButton.Size = new System.Drawing.Size(88, 34);
            this.leftNavButton.TabIndex = 0;
            this.leftNavButton.Text = "Back";
            this.leftNavButton.Click += new System.EventHandler(this.LeftNavButton_Click);
            // 
            // ComponentManagementForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.ClientSize = new System.Drawing.Size(496, 531);
            this.Controls.Add(this.tableLayoutPanel1);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "ComponentManagementForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Manage component";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label stepTitleLabel;
        private System.Windows.Forms.Label stepInfoLabel;
        private Portal2InstallControl portal2InstallControl;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
        private ElbeRix.Controls.Localization.TextOnlyButton rightNavButton;
        private ElbeRix.Controls.Localization.TextOnlyButton installButton;
        private ElbeRix.Controls.Localization.TextOnlyButton leftNavButton;
    }
}
