/*
 * Reports whether a single interaction item should get focus.
 */
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls.Logic
{
    public interface IControlFocusHandler
    {
        public bool GetFocus(InteractionItem interactionItem);
    }
}
