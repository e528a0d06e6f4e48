/*
 * Loads the file picked in the base control's open dialog into memory as a byte array and stores
 * it as the value.
 */
using System.IO;
using System.Windows.Forms;
using ElbeRix.Controls.TypeControls;

namespace Elberix.Connector.UI.TaskConfiguration.Controls.TypeControls.SimpleTypes
{
  public class BinaryByteArrayControl : BinaryDataControl
  {
    public BinaryByteArrayControl(TypeControlValueChanged changed) : base(changed, false) { }

    protected override void ReadValue(OpenFileDialog fileDlg)
    {
      // Reads the whole file at once; I/O errors from File.ReadAllBytes are not caught here.
      Value = File.ReadAllBytes(fileDlg.FileName);
    }
  }
}
