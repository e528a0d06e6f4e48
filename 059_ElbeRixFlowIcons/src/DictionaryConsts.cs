/*
 * Integer constants for icon sizes, a view box height and a top-left coordinate.
 */
namespace ElbeRix.Flow.Icons
{
    public static class DictionaryConsts
    {
        public const int colorSchemeValue = 100;
        public const int viewBoxHeight = 100;
        public const int iconSize = 64;
        /// <summary>
        /// Half of iconSize.
        /// </summary>
        public const int accesoryIconSize = 32;
        /// <summary>
        /// Negative of iconSize.
        /// </summary>
        public const int topLeftXY = -64;

    }
}
