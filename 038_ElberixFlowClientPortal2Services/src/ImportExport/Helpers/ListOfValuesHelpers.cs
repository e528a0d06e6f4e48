using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Misc.ExtensionMethods;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Helpers
{
    /// <summary>List of value helpers.</summary>
    public class ListOfValuesHelpers
    {
        /// <summary>Verify if a list of value is cascading or not.</summary>
        /// <param name="isCascading">Actual list of value.</param>
        /// <param name="standardDataSourceConfiguration">The configuration.</param>
        /// <returns>A boolean determining if the lov is cascading or not.</returns>
        /// <remarks>this should be obsolete with 2.2.5+ releases, versions lower than 8.0.730.</remarks>
        public static bool IsCascading(bool isCascading, StandardDataSourceConfiguration standardDataSourceConfiguration)
        {
            // An explicit true is kept; only false is re-checked for older exports that did not
            // set the flag.
            if (!isCascading)
            {
                // Only database sources are inspected; a null configuration or other source type
                // keeps false.
                if (standardDataSourceConfiguration?.DataSourceType == DatasourceTypeDto.Database)
                {
                    if (standardDataSourceConfiguration.Query?.QueryText != null)
                    {
                        return standardDataSourceConfiguration.Query.QueryText.ContainsVariable();
                    }
                }
            }

            return isCascading;
        }
    }
}
