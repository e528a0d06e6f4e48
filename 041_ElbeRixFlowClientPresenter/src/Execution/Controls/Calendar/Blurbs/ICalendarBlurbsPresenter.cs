/*
 * Presenter for the calendar's blurb list. Beyond its base control members, it exposes a start
 * command.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Blurbs
{
    public interface ICalendarBlurbsPresenter : IControlPresenter<ICalendarBlurbsView>
    {
        IUICommand OnStarted { get; }
    }
}
