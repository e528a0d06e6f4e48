/*
 * Holds a settable logging-out flag that can be shared through ILoggingOutState.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public class LoggingOutState : ILoggingOutState
    {
        public bool LoggingOut { get; set; }
    }
}
