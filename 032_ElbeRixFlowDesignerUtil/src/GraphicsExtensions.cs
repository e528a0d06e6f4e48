/*
 * Three overloads reduce to one float version that adds a rounded-rectangle figure to a
 * GraphicsPath, and a fourth method draws an image unscaled and centred in a rectangle.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ElbeRix.Flow.Designer.Util
{
	public static class GraphicsExtensions
	{
		public static void AddRoundRectangle(
			this GraphicsPath gp,
			RectangleF rect,
			float radius)
		{
			AddRoundRectangle(gp, rect.Location, rect.Size, radius);
		}

		public static void AddRoundRectangle(
			this GraphicsPath gp,
			PointF location,
			SizeF size,
			float radius)
		{
			AddRoundRectangle(gp, location.X, location.Y, size.Width, size.Height, radius);
		}

		public static void AddRoundRectangle(
			this GraphicsPath gp,
			float x, float y, float width, float height,
			float radius)
		{
			// Segments go clockwise from the top edge, and each corner arc sits in a square of
			// side 2*radius. For (0,0,100,50) with radius 10, the top-right arc box is
			// (80,0,20,20).
			gp.AddLine(x + radius, y, x + width - (radius * 2), y);
			gp.AddArc(x + width - (radius * 2), y, radius * 2, radius * 2, 270, 90);
			gp.AddLine(x + width, y + radius, x + width, y + height - (radius * 2));
			gp.AddArc(x + width - (radius * 2), y + height - (radius * 2), radius * 2, radius * 2, 0, 90);
			gp.AddLine(x + width - (radius * 2), y + height, x + radius, y + height);
			gp.AddArc(x, y + height - (radius * 2), radius * 2, radius * 2, 90, 90);
			gp.AddLine(x, y + height - (radius * 2), x, y + radius);
			gp.AddArc(x, y, radius * 2, radius * 2, 180, 90);
			gp.CloseFigure();
		}

		public static void DrawImageCentered(this Graphics g, Image image, Rectangle rect)
		{
			// Integer division truncates toward zero, so a 40x20 image in (10,10,100,50) lands at
			// (40,25). An image larger than the rect starts before the rect's edge.
			var x = rect.Left + (rect.Width - image.Width) / 2;
			var y = rect.Top + (rect.Height - image.Height) / 2;
			var dest = new Rectangle(x, y, image.Width, image.Height);
			g.DrawImage(image, dest, new Rectangle(0, 0, image.Width, image.Height), GraphicsUnit.Pixel);
		}
	}
}
