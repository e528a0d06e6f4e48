/*
 * A file-picker input: the "+" button opens a file dialog, a subclass's ReadValue turns the chosen
 * files into Value, the read-only box shows their paths, and the "-" button clears both. Each
 * change, and each SetFocus call, is reported through the change callback with Value and false.
 * The base ReadValue throws, so a browse only completes in a subclass that overrides it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ElbeRix.Controls.TypeControls;

namespace Elberix.Connector.UI.TaskConfiguration.Controls.TypeControls.SimpleTypes
{
    public class BinaryDataControl : UserControl, ITypeControl
    {
        #region Fields
        private System.ComponentModel.IContainer components;
        private Button browseButton;
        private TextBox filePath;
        private Button clearButton;
        #endregion

        #region Properties
        /// <summary>
        /// Changed only by a subclass's ReadValue or reset to null by the clear button; it is what
        /// every report hands to the callback.
        /// </summary>
        protected object Value { get; set; }
        private TypeControlValueChanged ChangeAction { get; }
        /// <summary>
        /// Passed to each OpenFileDialog; when false the dialog returns a single file name.
        /// </summary>
        private bool Multiselect { get; }
        #endregion

        #region Constructors
        public BinaryDataControl(TypeControlValueChanged changed, bool multiselect)
        {
            ChangeAction = changed;
            Multiselect = multiselect;
            // Must run before the handlers are attached, because it creates the buttons.
            InitializeComponent();
            browseButton.Click += browseButton_Click;
            clearButton.Click += clearButton_Click;
        }
        #endregion

        #region Virtual Methods
        /// <summary>
        /// Called only after the dialog returns OK and before the path text is set; if it throws,
        /// the text box and the reported value stay unchanged.
        /// </summary>
        protected virtual void ReadValue(OpenFileDialog fileDlg)
        {
            throw new InvalidOperationException("Must be implement in derived class");
        }
        #endregion

        #region Events
        private void clearButton_Click(object sender, EventArgs e)
        {
            // When no path is shown there is nothing to clear, so no report is sent.
            if (string.IsNullOrEmpty(filePath.Text))
                return;
            filePath.Text = string.Empty;
            Value = null;
            UpdateValue();
        }

        private void browseButton_Click(object sender, EventArgs e)
        {
            var fileDlg = new OpenFileDialog() { Multiselect = Multiselect };
            if (fileDlg.ShowDialog() != DialogResult.OK)
                return;
            ReadValue(fileDlg);
            // Two picked files give text such as "C:\a.bin;C:\b.bin", since FileNames holds full
            // paths.
            filePath.Text = string.Join(";", fileDlg.FileNames);
            UpdateValue();
        }
        #endregion

        #region Interface
        public Control Instance => this;

        public void SetValue(object currentValue, bool silent)
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// Reports the current Value again, even when it has not changed.
        /// </summary>
        public void SetFocus()
        {
            UpdateValue();
        }

        private void UpdateValue()
        {
            // A null callback turns the report into a no-op.
            ChangeAction?.Invoke(Value, false);
        }
        #endregion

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
            this.browseButton = new System.Windows.Forms.Button();
            this.filePath = new System.Windows.Forms.TextBox();
            this.clearButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // browseButton
            // 
            this.browseButton.Location = new System.Drawing.Point(0, 0);
            this.browseButton.Margin = new System.Windows.Forms.Padding(0);
            this.browseButton.Name = "browseButton";
            this.browseButton.Size = new System.Drawing.Size(25, 21);
            this.browseButton.TabIndex = 0;
            this.browseButton.Text = "+";
            this.browseButton.UseVisualStyleBackColor = true;
            // 
            // filePath
            // 
            this.filePath.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.filePath.BackColor = System.Drawing.SystemColors.Window;
            this.filePath.Location = new System.Drawing.Point(50, 0);
            this.filePath.Margin = new System.Windows.Forms.Padding(0);
            this.filePath.Name = "filePath";
            this.filePath.ReadOnly = true;
            this.filePath.Size = new System.Drawing.Size(254, 20);
            this.filePath.TabIndex = 2;
            // 
            // clearButton
            // 
            this.clearButton.Location = new System.Drawing.Point(25, 0);
            this.clearButton.Margin = new System.Windows.Forms.Padding(0);
            this.clearButton.Name = "clearButton";
            this.clearButton.Size = new System.Drawing.Size(25, 21);
            this.clearButton.TabIndex = 3;
            this.clearButton.Text = "-";
            this.clearButton.UseVisualStyleBackColor = true;
            // 
            // ByteControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.clearButton);
            this.Controls.Add(this.filePath);
            this.Controls.Add(this.browseButton);
            this.Name = "ByteControl";
            this.Size = new System.Drawing.Size(304, 21);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
