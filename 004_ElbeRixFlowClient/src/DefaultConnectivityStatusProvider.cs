/*
 * Connectivity provider that always reports online and always allows automatic updates.
 */
namespace ElbeRix.Flow.Client
{
    public class DefaultConnectivityStatusProvider : IConnectivityStatusProvider
    {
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
