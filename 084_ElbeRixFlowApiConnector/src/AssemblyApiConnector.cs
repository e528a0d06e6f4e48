/*
 * Connector whose API is the assembly containing its configuration type T. CreateApiSource parses
 * the configuration dictionary into T, builds an AssemblyApiSource over that assembly, keeping
 * only the methods the API method predicate selects, then calls the ConfigureApiSource hook before
 * returning the source. The base class stores that returned source as its own.
 */
using System.Collections.Generic;
using System.Reflection;
using ElbeRix.Flow.ApiConnector.AssemblyApi;
using ElbeRix.Flow.Connector;

namespace ElbeRix.Flow.ApiConnector
{
    public abstract class AssemblyApiConnector<T> : ApiConnectorBase<T>
        where T : ConnectorConfiguration, new()
    {
        /// <summary>
        /// This field, and not the base ApiSource property, is what ConfigureApiSource overrides
        /// see. It is set before the hook runs.
        /// </summary>
        protected AssemblyApiSource ApiSource;
        public abstract void ConfigureApiSource();

        public override IApiSource CreateApiSource(IReadOnlyDictionary<string, string> configuration)
        {
            // Parsed before the source is built, so RequiresAuthentication and ConfigureApiSource
            // both see this configuration.
            ConnectorConfiguration = ElbeRix.Flow.Connector.ConnectorConfiguration.FromDictionary<T>(configuration);
            ApiSource = new AssemblyApiSource(Assembly.GetAssembly(typeof(T)))
            {
                MethodSelectionPredicate = AssemblyApiSource.MethodSelectionPredicates
                    .ApiMethodSelectionPredicate
            };

            ConfigureApiSource();

            return ApiSource;
        }

        public override bool SupportsOutputConfiguration { get { return true; } }
    }
}
