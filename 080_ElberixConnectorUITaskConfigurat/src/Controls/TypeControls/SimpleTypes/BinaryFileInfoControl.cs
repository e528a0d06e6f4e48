/*
 * A BinaryDataControl whose browse result is a list of FileInfo objects, one per selected file in
 * dialog order; the one-argument constructor allows a single file.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Controls.TypeControls;

namespace Elberix.Connector.UI.TaskConfiguration.Controls.TypeControls.SimpleTypes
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
            // A new list replaces Value on each browse, so one file still gives a one-element
            // list.
            Value = fileDlg.FileNames.Select(f => new FileInfo(f)).ToList();
        }
    }
}
