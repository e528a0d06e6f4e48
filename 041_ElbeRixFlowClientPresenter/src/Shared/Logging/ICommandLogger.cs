/*
 * Logs command data and returns the collected log as a string.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.Logging
{
    public interface ICommandLogger
    {
        string GetLogData();
        void Log(CommandLogData data);

    }
}
