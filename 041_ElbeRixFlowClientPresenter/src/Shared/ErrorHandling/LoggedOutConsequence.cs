/*
 * Carries the message that goes with a logged-out failure.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling
{
    public class LoggedOutConsequence
    {
        public LoggedOutConsequence(string message)
        {
            Message = message;
        }

        public string Message { get; }
    }
}
