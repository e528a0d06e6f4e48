/*
 * Image size choices with friendly display names and fixed numeric values. OriginalSize is 0, so
 * it is the enum's default value even though it is declared fourth.
 */
using ElbeRix.Framework;

namespace ElbeRix.Flow.Engine.Model.UI
{
    public enum ImageSizeMode
    {
        [FriendlyName("Small (25%)")]
        Small = 1,

        [FriendlyName("Medium (50%)")]
        Medium = 2,

        [FriendlyName("Large (75%)")]
        Large = 3,

        [FriendlyName("Original")]
        OriginalSize = 0,

        [FriendlyName("User defined ")]
        UserDefinedSize = 4
    }
}
