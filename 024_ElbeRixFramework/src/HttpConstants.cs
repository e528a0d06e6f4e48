/*
 * Shared default timeouts for machine and network operations.
 */
namespace ElbeRix.Framework
{
    public static class HttpConstants
    {
        public const int DefaultMachineTimeOut = 240;
        public const int DefaultNetworkTimeOut = 100;

    }
}
