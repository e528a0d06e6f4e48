/*
 * Decides, given the full set of controls and one of them, whether that control should get focus.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls.Logic
{
    public interface IAutoFocusControlHandler
    {
        public bool ShouldFocusControl(IEnumerable<InteractionItem> controls, InteractionItem control);
    }
}
