/*
 * Supplies a binary-data control whose value is a list of FileInfo objects for the files picked in
 * the open-file dialog.
 */
using System.Linq;
using System.Windows.Forms;

namespace ElbeRix.Controls.TypeControls.SimpleTypes
{
    public class BinaryFileInfoControl : BinaryDataControl
    {
        public BinaryFileInfoControl(TypeControlValueChanged changed) : base(changed, false)
        {
        }

        public BinaryFileInfoControl(TypeControlValueChanged changed, bool multiselect) : base(changed, multiselect)
        {
        }

        protected override void ReadValue(OpenFileDialog fileDlg)
        {
            // One FileInfo per selected name, so multiselect mode can yield several entries.
            Value = fileDlg.FileNames.Select(f => new System.IO.FileInfo(f)).ToList();
        }

    }
}
