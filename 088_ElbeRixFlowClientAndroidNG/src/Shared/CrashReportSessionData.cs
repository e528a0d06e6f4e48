/*
 * Immutable pair of user and server strings, set once through the constructor.
 */
namespace ElbeRix.Flow.Client.Android.NG.Shared
{
    public class CrashReportSessionData
    {
        public CrashReportSessionData(string user, string server)
        {
            User = user;
            Server = server;
        }

        public string User { get; }

        public string Server { get; }
    }
}
