/*
 * Readable and writable flag telling whether logging out is in progress.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public interface ILoggingOutState
    {
        bool LoggingOut { get; set; }
    }
}
