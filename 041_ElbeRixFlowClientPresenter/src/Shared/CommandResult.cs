/*
 * Command outcome; Error is 0 and default, and Fail is its alias.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public enum CommandResult
    {
        Error,
        Success,
        Fail = Error
    }
}
