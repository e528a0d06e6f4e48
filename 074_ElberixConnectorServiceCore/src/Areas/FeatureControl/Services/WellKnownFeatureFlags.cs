namespace Elberix.Connector.Service.Core.Areas.FeatureControl.Services
{
    /// <summary>
    /// A class containing the well-known feature flags as constants
    /// </summary>
    public class WellKnownFeatureFlags
    {
        /// <summary>
        /// Enables/disables the ability to unload assemblies when running tests
        /// </summary>
        public const string UnloadAssemblies = "unloadAssemblies";
    }
}
