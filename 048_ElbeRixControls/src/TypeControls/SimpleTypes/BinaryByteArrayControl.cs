/*
 * Supplies a binary-data control that stores the whole content of the file picked in the open-file
 * dialog as a byte array, with single selection.
 */
using System.Windows.Forms;

namespace ElbeRix.Controls.TypeControls.SimpleTypes
{
    public class BinaryByteArrayControl : BinaryDataControl
    {
        public BinaryByteArrayControl(TypeControlValueChanged changed) : base(changed, false)
        {
        }

        protected override void ReadValue(OpenFileDialog fileDlg)
        {
            Value = System.IO.File.ReadAllBytes(fileDlg.FileName);
        }

    }
}
