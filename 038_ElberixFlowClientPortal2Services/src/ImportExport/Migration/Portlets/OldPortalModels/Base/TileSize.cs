/*
 * Holds a tile's width and height as integers.
 */
namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.OldPortalModels.Base;

public class TileSize
{
    public int width { get; set; }
    public int height { get; set; }
}
