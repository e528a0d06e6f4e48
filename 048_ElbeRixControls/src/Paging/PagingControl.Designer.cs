namespace ElbeRix.Controls.Paging {
    partial class PagingControl {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label sizeLabel;
        private System.Windows.Forms.Panel labelsPanel;
        private System.Windows.Forms.Label goToPageLabel;
        private TypeControls.SimpleTypes.NumericControl pageNumNumericControl;
        private TypeControls.SimpleTypes.EnumControl rowsEnumControl;
        private System.Windows.Forms.Label nextLabel;
        private System.Windows.Forms.Label previousLabel;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent() {
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(PagingControl));
            this.sizeLabel = new global::System.Windows.Forms.Label();
            this.labelsPanel = new global::System.Windows.Forms.Panel();
            this.goToPageLabel = new global::System.Windows.Forms.Label();
            this.nextLabel = new global::System.Windows.Forms.Label();
            this.previousLabel = new global::System.Windows.Forms.Label();
            this.rowsEnumControl = new ElbeRix.Controls.TypeControls.SimpleTypes.EnumControl();
            this.pageNumNumericControl = new ElbeRix.Controls.TypeControls.SimpleTypes.NumericControl();
            this.SuspendLayout();
            // 
            // sizeLabel
            // 
            this.sizeLabel.AutoSize = true;
            this.sizeLabel.Location = new global::System.Drawing.Point(0, 4);
            this.sizeLabel.Name = "sizeLabel";
            this.sizeLabel.Size = new global::System.Drawing.Size(34, 13);
            this.sizeLabel.TabIndex = 0;
            this.sizeLabel.Text = "Rows";
            // 
            // labelsPanel
            // 
            this.labelsPanel.Anchor = global::System.Windows.Forms.AnchorStyles.None;
            this.labelsPanel.Location = new global::System.Drawing.Point(200, 0);
            this.labelsPanel.Margin = new global::System.Windows.Forms.Padding(0);
            this.labelsPanel.Name = "labelsPanel";
            this.labelsPanel.Size = new global::System.Drawing.Size(200, 21);
            this.labelsPanel.TabIndex = 2;
            // 
            // goToPageLabel
            // 
            this.goToPageLabel.AutoSize = true;
            this.goToPageLabel.Location = new global::System.Drawing.Point(112, 4);
            this.goToPageLabel.Name = "goToPageLabel";
            this.goToPageLabel.Size = new global::System.Drawing.Size(19, 13);
            this.goToPageLabel.TabIndex = 6;
            this.goToPageLabel.Text = ">>";
            // 
            // nextLabel
            // 
            this.nextLabel.Anchor = global::System.Windows.Forms.AnchorStyles.None;
            this.nextLabel.AutoSize = true;
            this.nextLabel.Image = ((global::System.Drawing.Image)(resources.GetObject("nextLabel.Image")));
            this.nextLabel.Location = new global::System.Drawing.Point(403, 2);
            this.nextLabel.MinimumSize = new global::System.Drawing.Size(10, 16);
            this.nextLabel.Name = "nextLabel";
            this.nextLabel.Size = new global::System.Drawing.Size(10, 16);
            this.nextLabel.TabIndex = 10;
            this.nextLabel.Text = " ";
            this.nextLabel.Click += new global::System.EventHandler(this.nextLabel_Click);
            // 
            // previousLabel
            // 
            this.previousLabel.Anchor = global::System.Windows.Forms.AnchorStyles.None;
            this.previousLabel.AutoSize = true;
            this.previousLabel.Image = ((global::System.Drawing.Image)(resources.GetObject("previousLabel.Image")));
            this.previousLabel.Location = new global::System.Drawing.Point(187, 2);
            this.previousLabel.MinimumSize = new global::System.Drawing.Size(10, 16);
            this.previousLabel.Name = "previousLabel";
            this.previousLabel.Size = new global::System.Drawing.Size(10, 16);
            this.previousLabel.TabIndex = 11;
            this.previousLabel.Text = " ";
            this.previousLabel.Click += new global::System.EventHandler(this.previousLabel_Click);
            // 
            // rowsEnumControl
            // 
            this.rowsEnumControl.BackColor = global::System.Drawing.Color.White;
            this.rowsEnumControl.Color1 = global::System.Drawing.Color.White;
            this.rowsEnumControl.Color2 = global::System.Drawing.Color.Gainsboro;
            this.rowsEnumControl.Color3 = global::System.Drawing.Color.White;
            this.rowsEnumControl.Color4 = global::System.Drawing.Color.PaleGoldenrod;
            this.rowsEnumControl.DisplayMember = "DisplayValue";
            this.rowsEnumControl.DrawMode = global::System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.rowsEnumControl.DropDownHeight = 200;
            this.rowsEnumControl.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.rowsEnumControl.DropDownWidth = 32;
            this.rowsEnumControl.Font = new global::System.Drawing.Font("Segoe UI", 8.25F);
            this.rowsEnumControl.IsDroppedDown = false;
            this.rowsEnumControl.ItemHeight = 20;
            this.rowsEnumControl.Location = new global::System.Drawing.Point(30, 0);
            this.rowsEnumControl.MaxDropDownItems = 8;
            this.rowsEnumControl.Name = "rowsEnumControl";
            this.rowsEnumControl.SelectedIndex = -1;
            this.rowsEnumControl.SelectedItem = null;
            this.rowsEnumControl.SelectedItemChanged = null;
            this.rowsEnumControl.Size = new global::System.Drawing.Size(32, 23);
            this.rowsEnumControl.Soreted = false;
            this.rowsEnumControl.TabIndex = 9;
            this.rowsEnumControl.ValueMember = "Value";
            // 
            // pageNumNumericControl
            // 
            this.pageNumNumericControl.Cue = "Go to ...";
            this.pageNumNumericControl.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 8.25F, global::System.Drawing.FontStyle.Italic);
            this.pageNumNumericControl.Location = new global::System.Drawing.Point(68, 1);
            this.pageNumNumericControl.Name = "pageNumNumericControl";
            this.pageNumNumericControl.NumericValueChanged = null;
            this.pageNumNumericControl.Size = new global::System.Drawing.Size(43, 20);
            this.pageNumNumericControl.TabIndex = 8;
            // 
            // PagingControl
            // 
            this.AutoScaleDimensions = new global::System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImageLayout = global::System.Windows.Forms.ImageLayout.None;
            this.Controls.Add(this.previousLabel);
            this.Controls.Add(this.nextLabel);
            this.Controls.Add(this.rowsEnumControl);
            this.Controls.Add(this.pageNumNumericControl);
            this.Controls.Add(this.goToPageLabel);
            this.Controls.Add(this.labelsPanel);
            this.Controls.Add(this.sizeLabel);
            this.Name = "PagingControl";
            this.Size = new global::System.Drawing.Size(600, 21);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
