/*
 * Holds an authentication callback's outcome: a cancel flag and a response string that defaults to
 * empty.
 */
namespace ElbeRix.Flow.Client.Presenter {
    public class AuthenticationCallbackResult {
        public bool Cancelled { get; set; }

        public string Response { get; set; } = string.Empty;
    }
}
