/*
 * Holds two string constants named Name and Description for M3 API operations.
 */
namespace ElbeRix.Flow.Connector.Rest.M3.Configuration
{
    using Microsoft.Practices.Unity;
    using System.Net.Http;

    public static class M3ApiOperationConstants
    {
        public const string Name = "MINM";
        public const string Description = "MIDS";
    }
}
