using System;
using System.Drawing;

namespace ElbeRix.Flow.Designer.CodeEditor
{
	/// <summary>
	/// Measures and draws text on a Graphics without padding, so the width of a text is the sum of
	/// the widths of its parts, as the layout engine needs.
	/// </summary>
	public sealed class NativeTextRenderer : IDisposable
	{
		private static readonly StringFormat Format = new StringFormat(StringFormat.GenericTypographic)
		{
			FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap,
		};
		private readonly Graphics graphics;

		public NativeTextRenderer(Graphics graphics)
		{
			this.graphics = graphics;
		}

		public Size MeasureString(string text, Font font)
			=> Size.Ceiling(graphics.MeasureString(text, font, int.MaxValue, Format));

		public void DrawString(string text, Font font, Color color, Point point)
		{
			using (var brush = new SolidBrush(color))
				graphics.DrawString(text, font, brush, point, Format);
		}

		public void Dispose()
		{
		}
	}
}
