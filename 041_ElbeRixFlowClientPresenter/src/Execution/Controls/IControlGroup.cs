/*
 * A control group yields its control selectors and reports whether it wants a refresh.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls
{
    public interface IControlGroup
    {
        IEnumerable<IControlSelector> ControlSelectors();
        bool WantsRefresh();
    }
}
