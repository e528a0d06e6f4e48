/*
 * Supplies the optional current activity text and the earlier activity texts.
 */
using System.Collections.Generic;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution
{
    public interface ITransitionQuerist
    {
        IMaybe<string> CurrentActivity();
        IEnumerable<string> PreviousActivities();
    }
}
