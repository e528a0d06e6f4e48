/*
 * Exposes a startable log-out command.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public interface ILogOutInvoker
    {
        IStartableCommand OnLogOut { get; }
    }
}
