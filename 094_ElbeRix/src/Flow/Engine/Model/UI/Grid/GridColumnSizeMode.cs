/*
 * Three sizing modes for grid column content: Clip, Break and Fit.
 */
namespace ElbeRix.Flow.Engine.Model.UI.Grid
{
    public enum GridColumnSizeMode
    {
        Clip,
        Break,
        Fit
    }
}
