/*
 * Returns a hex color code string for a numeric theme color index.
 */
namespace ElbeRix.Flow.Client.Runtime
{
    public interface IThemeColorProvider
    {
        string HexColorCodeForIndexOrEmpty(int index);
    }
}
