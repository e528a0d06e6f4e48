/*
 * Presenter for the calendar's add-entry control, with a start command and a startable click
 * command on top of its base control members.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Adder
{
    public interface ICalendarAdderPresenter : IControlPresenter<ICalendarAdderView>
    {
        IUICommand OnStarted { get; }
        IStartableCommand OnClicked { get; }
    }
}
