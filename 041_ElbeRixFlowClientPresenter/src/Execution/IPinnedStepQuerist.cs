/*
 * Describes one pinned step by id, icon and colour; its control groups are read with a receiver
 * for group updates.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.Presenter.Execution
{
    public interface IPinnedStepQuerist
    {
        IEnumerable<IdentifiedControlGroup> ControlGroups(IControlGroupUpdateReceiver updateReceiver);
        string IconString();
        ColorCode PinnedColorCode();
        PinnedStepId Id();
    }
}
