/*
 * Three text fitting modes; every later member is an alias reusing one of the first three values.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table
{
    public enum ColumnTextMode
    {
        Clip,
        Fit,
        Break,
        /// <summary>
        /// Clip is 0, Fit 1 and Break 2; Plain, Rich and MultilineDisplay all equal Break, so they
        /// are indistinguishable at run time.
        /// </summary>
        Clipped = Clip,
        Growing = Fit,
        Plain = Break,
        Rich = Break,
        MultilineDisplay = Break
    }
}
