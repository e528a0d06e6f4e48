/*
 * Gives the width and height of one palette tile, which PluginConfigurationBase sets to 34.
 */
namespace ElbeRix.Portal.Interfaces.Configuration
{
    public class TileSize
    {
        public int width { get; set; }
        public int height { get; set; }
    }
}
