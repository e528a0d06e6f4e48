/*
 * Carries a success flag and a URL that starts as an empty string.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public class BrowserResponse
    {
        public bool Success { set; get; }
        public string Url { set; get; } = string.Empty;
    }
}
