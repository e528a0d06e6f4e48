/*
 * Control widths as parts of twelve; for example, Half = 6 and Whole = 12.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls
{
    public enum ControlWidth
    {
        OneFourth = 3,
        OneThird = 4,
        Half = 6,
        Whole = 12,
        /// <summary>
        /// The size aliases run in reverse: ExtraSmall is the widest and Large is the narrowest.
        /// </summary>
        ExtraSmall = Whole,
        Small = Half,
        Medium = OneThird,
        Large = OneFourth
    }
}
