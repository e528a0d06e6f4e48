/*
 * Reports whether the client is online and may update automatically.
 */
namespace ElbeRix.Flow.Client
{
    public interface IConnectivityStatusProvider
    {
        bool IsOnline();

        bool ShouldUpdateAutomatically();
    }
}
