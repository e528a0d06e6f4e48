/*
 * Holds a palette as a column count, a tile size and a list of string entries.
 */
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.OldPortalModels.Base;

public class PaletteOptions
{
    public int columns { get; set; }
    public TileSize tileSize { get; set; }
    public List<string> palette { get; set; }
}
