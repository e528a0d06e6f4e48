/*
 * Enables owner drawing and paints each tooltip with the default background, then the border, then
 * the text, so each layer draws over the one before it.
 */
using System.Windows.Forms;

namespace ElbeRix.Controls.ToolTips
{
    public class ColorToolTip : ToolTip
    {
        public ColorToolTip()
        {
            OwnerDraw = true;
            Draw += ColorToolTip_Draw;
        }

        private static void ColorToolTip_Draw(object sender, DrawToolTipEventArgs e)
        {
            e.DrawBackground();
            e.DrawBorder();
            e.DrawText();
        }
    }
}
