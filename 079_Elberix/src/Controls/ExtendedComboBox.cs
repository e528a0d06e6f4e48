/*
 * A combo box that can mute SelectedIndexChanged and ignores mouse-wheel scrolling.
 */
using System;
using System.Windows.Forms;

namespace ElbeRix.Controls
{
  public class ExtendedComboBox : ComboBox
  {
    public bool SupressIndexChangedEvent { get; set; }

    protected override void OnSelectedIndexChanged(EventArgs e)
    {
      // While the flag is set, index changes raise no event.
      if (!SupressIndexChangedEvent)
      {
        base.OnSelectedIndexChanged(e);
      }
    }

    protected override void OnMouseWheel(MouseEventArgs e)
    {
      HandledMouseEventArgs hme = e as HandledMouseEventArgs;
      if (hme != null)
      {
        // The wheel event is marked handled and the base is skipped, so the wheel does not change
        // the selection.
        hme.Handled = true;
      }
    }
  }
}
