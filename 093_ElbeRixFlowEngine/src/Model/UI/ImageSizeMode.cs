/*
 * Image sizing options with display labels. The values are codes rather than sizes in order:
 * OriginalSize is 0 and Small is 1.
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
        [FriendlyName("User defined")]
        UserDefinedSize = 4,
        /// <summary>
        /// Original is an alias with OriginalSize's value of 0. None has the value 5 and carries no
        /// FriendlyName label.
        /// </summary>
        Original = OriginalSize,
        None = 5
    }
}
