/*
 * Carries a URL to open and whether it should open in a private session.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.Network
{
    public struct OpenUrlInfo
    {
        public OpenUrlInfo(string url, bool privateSession)
        {
            Url = url;
            PrivateSession = privateSession;
        }

        public string Url { get; }
        public bool PrivateSession { get; }
    }
}
