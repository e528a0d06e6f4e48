/*
 * Adds startable commands for moving focus to the previous control and for asking whether focus
 * may move.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls
{
    public interface IControlPresenterWithMovePrevious
    {
        IStartableCommand OnMovePrevious { get; }
        IStartableCommand OnRequestCanMoveFocus { get; }
    }
}
