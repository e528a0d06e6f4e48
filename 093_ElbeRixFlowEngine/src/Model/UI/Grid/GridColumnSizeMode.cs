/*
 * Column sizing modes; Classical, AsListed and Grow are aliases sharing the values of Clip, Break
 * and Fit.
 */
using ElbeRix.Framework;

namespace ElbeRix.Flow.Engine.Model.UI.Grid
{
    public enum GridColumnSizeMode
    {
        Clip = 0,
        Break = 1,
        Fit = 2,
        Classical = Clip,
        AsListed = Break,
        Grow = Fit
    }
}
