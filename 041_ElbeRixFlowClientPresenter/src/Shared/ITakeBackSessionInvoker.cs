/*
 * Exposes the UI command for taking back a session.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public interface ITakeBackSessionInvoker
    {
        IUICommand OnTakeBackSession { get; }
    }
}
