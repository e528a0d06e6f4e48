/*
 * Lays out a palette as a column count, a tile size and a list of colour strings.
 */
using System.Collections.Generic;

namespace ElbeRix.Portal.Interfaces.Configuration
{
    public class PaletteOptions
    {
        public int columns { get; set; }

        public TileSize tileSize { get; set; }

        public List<string> palette { get; set; }
    }
}
