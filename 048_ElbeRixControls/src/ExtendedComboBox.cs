/*
 * A combo box whose SelectedIndexChanged event can be muted with a flag and which ignores the
 * mouse wheel.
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
            if (!SupressIndexChangedEvent)
            {
                base.OnSelectedIndexChanged(e);
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // Marking the wheel event handled and skipping the base keeps default window
            // processing from acting on the wheel.
            if (e is HandledMouseEventArgs mouseEventArgs)
            {
                mouseEventArgs.Handled = true;
            }
        }
    }
}
