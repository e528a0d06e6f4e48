/*
 * Notified with a control group's id, a start index, and the old and new counts.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.Execution
{
    public interface IControlGroupUpdateReceiver
    {
        void Update(Guid controlGroupId, int start, int oldCount, int newCount);
    }
}
