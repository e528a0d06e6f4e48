/*
 * Lets the user choose one or more files and reports a value derived from them through the
 * callback given to the constructor. Browse opens an OpenFileDialog whose Multiselect comes from
 * the constructor. After OK it calls the overridable ReadValue to fill Value, shows the chosen
 * names, then reports. Clear empties the text and Value and reports null.
 */
using System;
using System.Windows.Forms;

namespace ElbeRix.Controls.TypeControls.SimpleTypes
{
    /// <summary>
    /// Control, used to select a binary file from local file system. 
    /// </summary>
    /// Implements <see cref="ITypeControl"/>
    public partial class BinaryDataControl : UserControl, ITypeControl
    {
        private TypeControlValueChanged ChangeAction { get; }
        private bool Multiselect { get; }
        protected object Value { get; set; }
        
        public BinaryDataControl(TypeControlValueChanged changed, bool multiselect)
        {
            ChangeAction = changed;
            Multiselect = multiselect;
            InitializeComponent();
            browseButton.Click += browseButton_Click;
            clearButton.Click += clearButton_Click;
        }

        /// <summary>
        /// The base version throws, so a subclass must override it to set Value from the dialog's
        /// chosen files before browsing can succeed.
        /// </summary>
        protected virtual void ReadValue(OpenFileDialog fileDlg)
        {
            throw new InvalidOperationException("Must be implement in derived class");
        }

        private void clearButton_Click(object sender, EventArgs e)
        {
            // Clearing an already empty selection is a no-op and fires no callback.
            if (string.IsNullOrEmpty(filePath.Text))
            {
                return;
            }
            filePath.Text = string.Empty;
            Value = null;
            UpdateValue();
        }

        private void browseButton_Click(object sender, EventArgs e)
        {
            var fileDlg = new OpenFileDialog()
            {
               Multiselect = Multiselect
            };

            if (fileDlg.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            // ReadValue runs before the text is updated, so if it throws, the displayed path and
            // the reported value stay as they were.
            ReadValue(fileDlg);
            // Two chosen files appear as their two full paths separated by a single semicolon.
            filePath.Text = string.Join(";", fileDlg.FileNames);
            UpdateValue();
        }

        public Control Instance
        {
            get { return this; }
        }

        public void SetValue(object currentValue, bool silent)
        {
        }

        public void SetFocus()
        {
            UpdateValue();
        }

        private void UpdateValue()
        {
            if (ChangeAction != null)
            {
                ChangeAction(Value, false);
            }
        }
    }
}
