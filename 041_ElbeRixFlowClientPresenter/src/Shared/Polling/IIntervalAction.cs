/*
 * Given the current time, runs the supplied action when it is due.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.Shared.Polling
{
    public interface IIntervalAction
    {
        void IfDue(DateTime now, Action action);
    }
}
