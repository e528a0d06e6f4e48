/*
 * Label that, outside design mode, answers window message 0x0084 with a result of -1 and skips
 * base processing. Every other message, and every message in design mode, goes to Label.
 */
using System;
using System.Windows.Forms;

namespace ElbeRix.Controls.ClickThrough
{
    public class ClickThroughLabel : Label
    {
        protected override void WndProc(ref Message m)
        {
            if (!DesignMode)
            {
                if (m.Msg == 0x0084)
                {
                    m.Result = new IntPtr(-1);
                    return;
                }
                base.WndProc(ref m);
            }
            else
            {
                base.WndProc(ref m);
            }
        }
    }
}
