/*
 * Paints a minimal vertical scrollbar, a light-gray thumb over a pale background, placed from item
 * counts that the owner sets. It handles no input, and setting its properties does not repaint it;
 * only a resize or an explicit invalidate does.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ElbeRix.Flow.Designer.CodeEditor
{
    public class ThinScrollbar : Control
    {
        #region Members

        private IContainer components;

        #endregion
        public ThinScrollbar()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
        }

        #region Properties

        public int TotalItems { get; set; }
        public int VisibleItemsCount { get; set; }
        public int ItemHeight { get; set; }

        public int CurrentTop { get; set; }
        #endregion

        #region Methods

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(Color.FromArgb(232, 232, 236));
            // The thumb is drawn only when there are more than 6 items.
            if (TotalItems > 6) // Don't be pointless
            {
                var barCenter = CurrentTop;
                float top;
                if (barCenter == 0)
                {
                    top = 0;
                }
                else
                {
                    // Scales the top item to pixels. Example: CurrentTop 10, VisibleItemsCount 20,
                    // TotalItems 100 and ItemHeight 15 give 10*20/100*15 = 30 px; the first
                    // product is integer arithmetic before the float division.
                    top = barCenter * VisibleItemsCount / (float) TotalItems * ItemHeight;
                }

                var fract = VisibleItemsCount / (float) TotalItems;
                // With a nonzero VisibleItemsCount this reduces to ItemHeight + 7, so the counts
                // do not change the thumb height; ItemHeight 15 gives 22 px.
                float height = TotalItems * ItemHeight * fract / VisibleItemsCount + 7;
                var rect = new Rectangle(0,(int)top, Width, (int)height);

                using (var brush = new SolidBrush(Color.LightGray))
                {
                    e.Graphics.FillRectangle(brush, rect);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }

        #endregion
    }
}
