using System;
using System.Drawing;
using System.Windows.Forms;

namespace ElbeRix.Flow.Designer.CodeEditor
{
	/// <summary>
	/// Measures and draws text on a Graphics without padding, so the width of a text is the sum of
	/// the widths of its parts, as the layout engine needs.
	/// </summary>
	public sealed class NativeTextRenderer : IDisposable
	{
		private const TextFormatFlags Flags = TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine;
		private readonly Graphics graphics;

		public NativeTextRenderer(Graphics graphics)
		{
			this.graphics = graphics;
		}

		public Size MeasureString(string text, Font font)
			=> TextRenderer.MeasureText(graphics, text, font, new Size(int.MaxValue, int.MaxValue), Flags);

		public void DrawString(string text, Font font, Color color, Point point)
			=> TextRenderer.DrawText(graphics, text, font, point, color, Flags);

		public void Dispose()
		{
		}
	}
}
