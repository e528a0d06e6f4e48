/*
 * Runs an action at most once per period, remembering the last run in an ITimeMemory; NeverAction
 * never runs it.
 */
using System;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared.Polling
{
    public class IntervalAction : IIntervalAction
    {
        private readonly TimeSpan _period;
        private readonly ITimeMemory _memory;

        public IntervalAction(TimeSpan period, ITimeMemory memory)
        {
            _period = period;
            _memory = memory;
        }

        public void IfDue(DateTime now, Action action)
        {
            // No stored time counts as due.
            var needsRefresh = _memory.Get().Select(last => IsDue(now, last)).Otherwise(true);
            if (needsRefresh)
            {
                // The time is stored before the action runs, so a throwing action still counts as
                // run.
                _memory.Put(now);
                action();
            }
        }

        private bool IsDue(DateTime now, DateTime lastTime)
        {
            // With a 5-minute period and a last run at 10:00, 10:05 is not due but 10:05:01 is.
            return now.Subtract(_period) > lastTime;
        }
    }

    internal class NeverAction : IIntervalAction
    {
        public void IfDue(DateTime now, Action action)
        {
            //do nothing...
        }
    }
}
