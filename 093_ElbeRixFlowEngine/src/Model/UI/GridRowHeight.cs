/*
 * Three grid row heights, Small, Medium and Large, numbered 0 to 2.
 */
using ElbeRix.Framework;

namespace ElbeRix.Flow.Engine.Model.UI
{
    public enum GridRowHeight
    {
        Small = 0,
        Medium = 1,
        Large = 2
    }
}
