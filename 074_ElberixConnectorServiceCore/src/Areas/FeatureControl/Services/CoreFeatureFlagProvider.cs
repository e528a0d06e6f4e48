using System.Collections.Generic;
using Elberix.Connector.Service.Core.Areas.FeatureControl.Model;

namespace Elberix.Connector.Service.Core.Areas.FeatureControl.Services
{
    /// <summary>
    /// The feature flags provided by the connector itself.
    /// </summary>
    public class CoreFeatureFlagProvider : IFeatureFlagProvider
    {
        /// <summary>
        /// A flag that represents if workflow operations can be run.
        /// </summary>
        public const string WorkflowOperations = nameof(WorkflowOperations);

        /// <inheritdoc/>
        public List<FeatureFlag> GetApplicableFeatureFlags() => new()
        {
            new FeatureFlag
            {
                // The name doubles as the flag's key, so the constant's identifier text is the
                // stored value; renaming the constant changes the key and detaches existing flag
                // data.
                Name = WorkflowOperations,
                RequiresServiceRestart = false,
                Description = "Can execute machine workflows at connector",
                Scope = "Operation"
            },
        };
    }
}
