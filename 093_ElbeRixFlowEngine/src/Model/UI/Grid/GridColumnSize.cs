/*
 * Three column width steps, Small, Medium and Large, stored as 0 to 2.
 */
using ElbeRix.Framework;

namespace ElbeRix.Flow.Engine.Model.UI.Grid
{
    public enum GridColumnSize
    {
        Small = 0,
        Medium = 1,
        Large = 2
    }
}
