/*
 * Builds the buttons once from a list of UserStepButtonItem, after which only their enabled state
 * is refreshed.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls
{
    public interface ICombinedUserStepButtonsView
    {
        void Initialize(IReadOnlyList<UserStepButtonItem> buttons);
        void UpdateEnabledness();
    }
}
