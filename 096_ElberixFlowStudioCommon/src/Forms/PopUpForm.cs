/*
 * Borderless popup window that paints its own background: a white rounded box with a gray border
 * and an arrow pointing up, left or down toward an anchor point. A subclass calls InitializePopUp
 * with the arrow direction. That call sets a magenta transparency key, so only the drawn shape
 * shows, and moves anchored child controls out of the arrow strip. Setting AnchorPoint then places
 * the form so the arrow tip lands on that point, clamped into the screen's working area. The clamp
 * offsets are kept and subtracted while painting, so the arrow still reaches the anchor. While
 * shown, the form watches application mouse messages and closes on an outside click or on
 * deactivation.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Elberix.Flow.Studio.Common.Extensions;

namespace Elberix.Flow.Studio.Common.Forms
{
    public class PopUpForm : Form, IMessageFilter
    {
        /// <summary>
        /// CORNER_RADIUS plus 2 becomes cornerSize, the side of the square each corner arc and pie
        /// is drawn in.
        /// </summary>
        const int CORNER_RADIUS = 9;
        const int ARROW_WIDTH = 30;
        /// <summary>
        /// How far the arrow sticks out from the box. For a Left arrow it is measured horizontally.
        /// It is also how far InitializePopUp moves and shrinks anchored controls.
        /// </summary>
        const int ARROW_HEIGHT = 20;
        Point anchorPoint;
        ArrowDirection arrowDirection;
        /// <summary>
        /// Set on each left button press and read on the following release, so a close needs both
        /// the press and the release to happen outside.
        /// </summary>
        bool leftMouseDownOutsideOfForm;
        /// <summary>
        /// How far UpdateFormLocation moved the form to keep it on screen. Painting subtracts these
        /// offsets so the arrow tip still sits over the anchor.
        /// </summary>
        int offsetX;
        int offsetY;

        /// <summary>
        /// Magenta matches the TransparencyKey set in InitializePopUp, so pixels filled with this
        /// brush become see-through. These brushes and the pen are static and shared by every
        /// popup.
        /// </summary>
        private static readonly Brush TransparentBrush = new SolidBrush(Color.Magenta);
        private static readonly Brush BackgroundBrush = new SolidBrush(Color.White);
        private static readonly Pen BorderPen = new Pen(Color.Gray, 1);

        public bool CloseOnDeactivate { get; set; } = true;
        public bool CloseOnMouseOutsideOfForm { get; set; } = true;

        public PopUpForm() 
        {
            if (!DesignMode)
                this.ShowIcon = false;
        }

        protected override void OnDeactivate(EventArgs e)
        {
            // Focus moving into a child control keeps the popup open. It closes only when neither
            // the form nor any child holds focus.
            if (CloseOnDeactivate && !ContainsFocus)
                Close();
        }

        public Point AnchorPoint
        {
            // Setting the anchor moves the form at once, so the size and the arrow direction
            // should already be final.
            get => anchorPoint; set
            {
                anchorPoint = value;
                UpdateFormLocation();
            }
        }

        private void UpdateFormLocation()
        {
            // Reset first, so a clamp from an earlier position does not leak into painting.
            offsetX = 0;
            offsetY = 0;

            // Up puts the anchor at the middle of the top edge, Left at the middle of the left
            // edge, and Down at the middle of the bottom edge. These are the spots where the arrow
            // tips are drawn.
            if (arrowDirection == ArrowDirection.Up)
                Location = new Point(anchorPoint.X - Width / 2, anchorPoint.Y);
            else if (arrowDirection == ArrowDirection.Left)
                Location = new Point(anchorPoint.X, anchorPoint.Y - Height / 2);
            else if (arrowDirection == ArrowDirection.Down)
                Location = new Point(anchorPoint.X - Width / 2, anchorPoint.Y - Height);

            // The screen is chosen from the form's centre before clamping. If that centre lies on
            // no screen, the primary screen is used.
            var screen = Screen.AllScreens.FirstOrDefault(s => s.Bounds.Contains(Bounds.CenterPoint())) ?? Screen.PrimaryScreen;
            var screenWorkingArea = screen.WorkingArea;

            // Example: a working area spanning 0 to 1920, Width 300 and an Up anchor at X 1900
            // give Location.X 1750. The right edge would be 2050, so offsetX is -130 and the form
            // moves to 1620. The arrow tip is then drawn at 150 + 130 = 280, which is 1900 on
            // screen.
            if (Location.X < screenWorkingArea.Left)
                offsetX = screenWorkingArea.Left - Location.X;
            else if (Location.X + Width > screenWorkingArea.Right)
                offsetX = screenWorkingArea.Right - (Location.X + Width);

            if (Location.Y < screenWorkingArea.Top)
                offsetY = screenWorkingArea.Top - Location.Y;
            else if (Location.Y + Height > screenWorkingArea.Bottom)
                offsetY = screenWorkingArea.Bottom - (Location.Y + Height);

            Location = new Point(Location.X + offsetX, Location.Y + offsetY);
        }

        /// <summary>
        /// Only controls already in Controls are moved, so this belongs after the subclass has
        /// added them. Each further call shifts them by ARROW_HEIGHT again.
        /// </summary>
        protected void InitializePopUp(ArrowDirection arrowDirection)
        {
            if (arrowDirection == ArrowDirection.Right)
                throw new NotSupportedException();

            this.arrowDirection = arrowDirection;

            // Must match TransparentBrush's colour, or the area around the drawn shape stays
            // visible.
            TransparencyKey = Color.Magenta;
            StartPosition = FormStartPosition.Manual;
            FormBorderStyle = FormBorderStyle.None;            

            if (this.arrowDirection == ArrowDirection.Up)
            {
                // Top-anchored direct children are moved down by ARROW_HEIGHT and shortened by the
                // same amount. Their bottom edge stays put, and the strip above them is left for
                // the arrow.
                var topAnchoredControls = Controls.OfType<Control>().Where(c => (c.Anchor & AnchorStyles.Top) == AnchorStyles.Top);
                foreach (var control in topAnchoredControls)
                {
                    control.Location = new Point(control.Location.X, control.Location.Y + ARROW_HEIGHT);
                    control.Size = new Size(control.Size.Width, control.Size.Height - ARROW_HEIGHT);
                }
            }
            else if (this.arrowDirection == ArrowDirection.Left)
            {
                var leftAnchoredControls = Controls.OfType<Control>().Where(c => (c.Anchor & AnchorStyles.Left) == AnchorStyles.Left);
                foreach (Control control in leftAnchoredControls)
                {
                    control.Location = new Point(control.Location.X + ARROW_HEIGHT, control.Location.Y);
                    control.Size = new Size(control.Size.Width - ARROW_HEIGHT, control.Size.Height);
                }
            }
            else if (this.arrowDirection == ArrowDirection.Down)
            {
                // For a Down arrow the strip is at the bottom, so bottom-anchored controls only
                // lose ARROW_HEIGHT of height and keep their top.
                var bottomAnchoredControls = Controls.OfType<Control>().Where(c => (c.Anchor & AnchorStyles.Bottom) == AnchorStyles.Bottom);
                foreach (Control control in bottomAnchoredControls)
                    control.Size = new Size(control.Size.Width, control.Size.Height - ARROW_HEIGHT);
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            
            if (!DesignMode)
            {
                // The filter is added only once the form is shown and removed in OnFormClosing, so
                // outside clicks are watched only while the popup is open.
                Application.AddMessageFilter(this);
                BringToFront();
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (!DesignMode)
                Application.RemoveMessageFilter(this);

            base.OnFormClosing(e);
        }

        public bool PreFilterMessage(ref Message m)
        {
            // The hit test uses the whole client area in screen coordinates, including the
            // transparent space around the arrow.
            if (m.Msg == 0x0201) //WM_LBUTTONDOWN
                leftMouseDownOutsideOfForm = !RectangleToScreen(DisplayRectangle).Contains(Cursor.Position);
            
            if (m.Msg == 0x0202) //WM_LBUTTONUP
            {
                // Both the press and the release must be outside, so a drag that starts inside the
                // form does not close it.
                if (leftMouseDownOutsideOfForm)
                {
                    var isMouseOutsideFormBounds = !RectangleToScreen(DisplayRectangle).Contains(Cursor.Position);
                    if (isMouseOutsideFormBounds && CloseOnMouseOutsideOfForm && !ContainsFocus)
                        Close();
                }
            }
            // Returning false passes every message on to its usual target. The filter only
            // observes.
            return false;
        }
        
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // The clip area is filled with the key colour first, so anything the shape does not
            // cover becomes transparent.
            e.Graphics.FillRectangle(TransparentBrush, e.ClipRectangle);
            int cornerSize = CORNER_RADIUS + 2;
            // The shape is laid out over the whole client area, whatever part is being repainted.
            var clientArgs = new PaintEventArgs(e.Graphics, ClientRectangle);

            // Right has no branch here, matching InitializePopUp's refusal of it.
            if (arrowDirection == ArrowDirection.Up)
                DrawBackgroundWithArrowUp(clientArgs, cornerSize);
            else if (arrowDirection == ArrowDirection.Left)
                 DrawBackgroundWithArrowLeft(clientArgs, cornerSize);
            else if (arrowDirection == ArrowDirection.Down) 
                DrawBackgroundWithArrowDown(clientArgs, cornerSize);
        }

        private void DrawBackgroundWithArrowUp(PaintEventArgs e, int cornerSize)
        {
            // Example: with client width 300 and offsetX 0, the arrow base runs from 135 to 165
            // with the tip at 150, 0. With offsetX -130 it shifts to 265 to 295, tip at 280.
            int arrowBorderFrontStart = e.ClipRectangle.Width / 2 - ARROW_WIDTH / 2 - offsetX;
            int arrowBorderFrontEnd = e.ClipRectangle.Width / 2 + ARROW_WIDTH / 2 - offsetX;
           
            // The triangle and box are filled before any border line, so the lines stay on top and
            // the arrow base merges into the box fill.
            e.Graphics.FillPolygon(BackgroundBrush, new Point[]
            {
                new Point(arrowBorderFrontStart, ARROW_HEIGHT),
                new Point(e.ClipRectangle.Width / 2 - offsetX, 0),
                new Point(arrowBorderFrontEnd, ARROW_HEIGHT)
            });
            DrawBackground(e, cornerSize, 0, ARROW_HEIGHT);

            //arrow
            e.Graphics.DrawLine(BorderPen, arrowBorderFrontStart, ARROW_HEIGHT, e.ClipRectangle.Width / 2 - offsetX, 0);
            e.Graphics.DrawLine(BorderPen, e.ClipRectangle.Width / 2 - offsetX, 0, arrowBorderFrontEnd, ARROW_HEIGHT);
            // The box's top edge is drawn as two pieces that stop at the arrow base, leaving the
            // gap where the arrow joins.
            e.Graphics.DrawLine(BorderPen, cornerSize / 2, ARROW_HEIGHT, arrowBorderFrontStart, ARROW_HEIGHT);
            e.Graphics.DrawLine(BorderPen, arrowBorderFrontEnd, ARROW_HEIGHT, e.ClipRectangle.Width - cornerSize / 2, ARROW_HEIGHT);

            //top left corner
            e.Graphics.DrawArc(BorderPen, 0, ARROW_HEIGHT, cornerSize, cornerSize, 180, 90);
            // The left edge is drawn here rather than in DrawCommonBorder, because the Left
            // variant has to split it around its arrow.
            e.Graphics.DrawLine(BorderPen, 0, cornerSize / 2 + ARROW_HEIGHT, 0, e.ClipRectangle.Height - cornerSize / 2);

            DrawCommonBorder(e, cornerSize, 0, ARROW_HEIGHT);
        }

        private void DrawBackgroundWithArrowDown(PaintEventArgs e, int cornerSize)
        {
            // The container confines the flip to this call. EndContainer restores the earlier
            // transform.
            var state = e.Graphics.BeginContainer();
            // With the default prepend order, the translate runs first and then the scale, mapping
            // y to Height - y. The up-arrow drawing therefore comes out mirrored, with the arrow
            // along the bottom edge.
            e.Graphics.ScaleTransform(1, -1);
            e.Graphics.TranslateTransform(0, -e.ClipRectangle.Height);
            
            DrawBackgroundWithArrowUp(e, cornerSize);

            e.Graphics.EndContainer(state);
        }
       
        private void DrawBackgroundWithArrowLeft(PaintEventArgs e, int cornerSize)
        {
            // The up-arrow geometry turned sideways. The base runs vertically at x = ARROW_HEIGHT,
            // and offsetY slides the tip to follow the anchor.
            int arrowBorderFrontStart = e.ClipRectangle.Height / 2 - ARROW_WIDTH / 2 - offsetY;
            int arrowBorderFrontEnd = e.ClipRectangle.Height / 2 + ARROW_WIDTH / 2 - offsetY;
            e.Graphics.FillPolygon(BackgroundBrush, new Point[]
            {
                new Point(ARROW_HEIGHT, arrowBorderFrontStart),
                new Point(0, e.ClipRectangle.Height / 2 - offsetY),
                new Point(ARROW_HEIGHT, arrowBorderFrontEnd)
            });

            DrawBackground(e, cornerSize, ARROW_HEIGHT, 0);

            //arrow
            e.Graphics.DrawLine(BorderPen, ARROW_HEIGHT, arrowBorderFrontStart, 0, e.ClipRectangle.Height / 2 - offsetY);
            e.Graphics.DrawLine(BorderPen, 0, e.ClipRectangle.Height / 2 - offsetY, ARROW_HEIGHT, arrowBorderFrontEnd);

            //common shape
            e.Graphics.DrawLine(BorderPen, ARROW_HEIGHT + cornerSize / 2, 0, e.ClipRectangle.Width - cornerSize / 2, 0);
            
            //top left corner
            e.Graphics.DrawArc(BorderPen, ARROW_HEIGHT, 0, cornerSize, cornerSize, 180, 90);
            // The left edge is split at the arrow base, leaving the opening where the arrow joins.
            e.Graphics.DrawLine(BorderPen, ARROW_HEIGHT, cornerSize / 2, ARROW_HEIGHT, arrowBorderFrontStart);
            e.Graphics.DrawLine(BorderPen, ARROW_HEIGHT, arrowBorderFrontEnd, ARROW_HEIGHT, e.ClipRectangle.Height - cornerSize / 2);

            DrawCommonBorder(e, cornerSize, ARROW_HEIGHT, 0);
        }

        /// <summary>
        /// Draws the bottom edge, the right edge and three corners that every direction shares. The
        /// right and bottom sides sit 2 pixels inside the client edge. The offsetX and offsetY
        /// parameters hide the fields of the same name and here mean the arrow strip, not the
        /// screen clamp.
        /// </summary>
        private static void DrawCommonBorder(PaintEventArgs e, int cornerSize, int offsetX, int offsetY)
        {
            //bottom left corner
            e.Graphics.DrawArc(BorderPen, offsetX, e.ClipRectangle.Height - 2 - cornerSize, cornerSize, cornerSize, 90, 90);
            e.Graphics.DrawLine(BorderPen, cornerSize / 2 + offsetX, e.ClipRectangle.Height - 2, e.ClipRectangle.Width - cornerSize / 2, e.ClipRectangle.Height - 2);

            //top right corner
            e.Graphics.DrawArc(BorderPen, e.ClipRectangle.Width - 2 - cornerSize, offsetY, cornerSize, cornerSize, 270, 90);
            e.Graphics.DrawLine(BorderPen, e.ClipRectangle.Width - 2, cornerSize / 2 + offsetY, e.ClipRectangle.Width - 2, e.ClipRectangle.Height - cornerSize / 2);

            //bottom right corner
            e.Graphics.DrawArc(BorderPen, e.ClipRectangle.Width - 2 - cornerSize, e.ClipRectangle.Height - 2 - cornerSize, cornerSize, cornerSize, 0, 90);
        }

        /// <summary>
        /// Fills the rounded box with four quarter pies at the corners. Two overlapping rectangles,
        /// one inset by half a corner at top and bottom and one at the sides, then cover everything
        /// except the cut corners.
        /// </summary>
        private static void DrawBackground(PaintEventArgs e, int cornerSize, int offsetX, int offsetY)
        {
            e.Graphics.FillPie(BackgroundBrush, offsetX, offsetY, cornerSize, cornerSize, 180, 90);
            e.Graphics.FillPie(BackgroundBrush, e.ClipRectangle.Width - 2 - cornerSize, e.ClipRectangle.Height - 2 - cornerSize, cornerSize, cornerSize, 0, 90);
            e.Graphics.FillPie(BackgroundBrush, offsetX, e.ClipRectangle.Height - 2 - cornerSize, cornerSize, cornerSize, 90, 90);
            e.Graphics.FillPie(BackgroundBrush, e.ClipRectangle.Width - 2 - cornerSize, offsetY, cornerSize, cornerSize, 270, 90);

            e.Graphics.FillRectangle(BackgroundBrush, Rectangle.FromLTRB(offsetX, offsetY + cornerSize / 2, e.ClipRectangle.Width - 1, e.ClipRectangle.Height - cornerSize / 2));
            e.Graphics.FillRectangle(BackgroundBrush, Rectangle.FromLTRB(offsetX + cornerSize / 2, offsetY, e.ClipRectangle.Width - cornerSize / 2, e.ClipRectangle.Height - 1));
        }
    }
}
