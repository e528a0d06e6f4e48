/*
 * Fallback connectivity status, used by FlowClientContext when given no provider: always online
 * and unmetered, with automatic updates allowed.
 */
namespace ElbeRix.Flow.Client
{
    public class DefaultConnectivityStatusProvider : IConnectivityStatusProvider
    {
        public bool IsMetered()
        {
            return false;
        }

        public bool IsOnline()
        {
            return true;
        }

        public bool ShouldUpdateAutomatically()
        {
            return true;
        }
    }
}
