/*
 * Chart size options whose FriendlyName labels show 25%, 50% and 75% for Small, Medium and Large.
 */
using ElbeRix.Framework;

namespace ElbeRix.Flow.Engine.Model.UI
{
    public enum ChartSizeMode
    {
        [FriendlyName("Small size (25%)")]
        Small = 0,
        [FriendlyName("Medium size (50%)")]
        Medium = 1,
        [FriendlyName("Large size (75%)")]
        Large = 2
    }
}
