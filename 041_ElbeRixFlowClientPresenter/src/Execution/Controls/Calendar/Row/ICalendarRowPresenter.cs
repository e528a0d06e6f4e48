/*
 * Presenter for a single calendar row: start and open commands, plus a delete command that is
 * started with an IDialogViewer.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Row
{
    public interface ICalendarRowPresenter : IControlPresenter<ICalendarRowView>
    {
        IUICommand OnStarted { get; }
        IUICommand OnOpenRow { get; }
        IStartableCommand<IDialogViewer> OnDeleteRow { get; }
    }
}
