/*
 * Holds a grid size and position. SizeX is the width unchanged, and SizeY is the height divided by
 * 100, rounded up.
 */
using System;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport
{
    public class SwitchSize
    {
        public int SizeX { get; }

        public int SizeY { get; }

        public int Row { get; }

        public int Col { get; }

        public SwitchSize(int height, int width, int row, int col)
        {
            this.SizeX = width;
            // For example, height 250 gives 2.5, which rounds up to 3; height 0 gives 0.
            this.SizeY = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(height) / 100));
            this.Col = col;
            this.Row = row;
        }
    }
}
