/*
 * Extension methods that return the midpoint of each side of a rectangle, and its centre, in
 * matching float and integer overloads. Each one treats X and Y as the top-left corner and adds
 * the full width or height, or half of it. The results are therefore in the same coordinate space
 * as the rectangle itself. PopUpForm uses the integer centre to find which screen holds the form.
 */
using System.Drawing;

namespace Elberix.Flow.Studio.Common.Extensions
{
    public static class RectangleExtensions
    {
        public static PointF RightCenterPoint(this RectangleF rect)
        {
            return new PointF(rect.X + rect.Width, rect.Y + rect.Height / 2);
        }
        /// <summary>
        /// The integer overloads halve with integer division, which truncates. A rectangle at Y 0
        /// with Height 5 gives a centre Y of 2 here, where the float overload gives 2.5.
        /// </summary>
        public static Point RightCenterPoint(this Rectangle rect)
        {
            return new Point(rect.X + rect.Width, rect.Y + rect.Height / 2);
        }
        public static PointF BottomCenterPoint(this RectangleF rect)
        {
            return new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height);
        }
        public static Point BottomCenterPoint(this Rectangle rect)
        {
            return new Point(rect.X + rect.Width / 2, rect.Y + rect.Height);
        }
        public static PointF TopCenterPoint(this RectangleF rect)
        {
            return new PointF(rect.X + rect.Width / 2, rect.Y);
        }
        public static Point TopCenterPoint(this Rectangle rect)
        {
            return new Point(rect.X + rect.Width / 2, rect.Y);
        }

        public static PointF LeftCenterPoint(this RectangleF rect)
        {
            return new PointF(rect.X, rect.Y + rect.Height / 2);
        }
        public static Point LeftCenterPoint(this Rectangle rect)
        {
            return new Point(rect.X, rect.Y + rect.Height / 2);
        }
        /// <summary>
        /// For a Rectangle at 10, 10 of size 100 by 50 this returns 60, 35.
        /// </summary>
        public static Point CenterPoint(this Rectangle rect)
        {
            return new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
        }
        public static PointF CenterPoint(this RectangleF rect)
        {
            return new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
        }
    }
}
