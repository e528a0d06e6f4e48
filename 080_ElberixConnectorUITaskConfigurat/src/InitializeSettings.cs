using Elberix.Connector.Shared;
using Elberix.Connector.Shared.DesignTime;
using Elberix.Connector.Shared.DesignTime.Model;
using Elberix.Connector.UI.Interop.Services;
using Elberix.EventAggregator;
using System;
using System.Collections.Generic;

namespace Elberix.Connector.UI.TaskConfiguration
{
    /// <summary>
    /// Carries what the host passes to a configuration screen. Nothing here enforces the "Required"
    /// notes, so unset properties stay null, Guid.Empty, 0 or false. Read EditorSettings through
    /// GetEditSettingValue with a default, because an operation without table editor settings gives
    /// an empty dictionary.
    /// </summary>
    public class InitializeSettings
    {
        /// <summary>
        /// Required, the ID of the connector the UI is extended for.
        /// </summary>
        public Guid ConnectorId { get; set; }

        /// <summary>
        /// Optional, full operation information enriched with names and texts.
        /// </summary>
        public string OperationInformation { get; set; }

        /// <summary>
        /// Required, the variables available in the workflow.
        /// </summary>
        public IList<WorkflowVariable> AvailableVariables { get; set; }

        /// <summary>
        /// Used for client to server calls if you connector needs informations from the host.
        /// </summary>
        public IServiceClient<IUIHostService> ServiceClient { get; set; }

        /// <summary>
        /// Required, configuration for the generic table editor. Will be empty if UI is loaded for configuring an operation
        /// where no generic table editor setting has been added. In that case, only empty string or null is a valid response
        /// to GetSettings().
        /// </summary>
        public Dictionary<string, string> EditorSettings { get; set; }

        /// <summary>
        /// Required, information and progress reporting about the current operation
        /// </summary>
        public IOperationProgressInfo OperationProgressInfo { get; set; }

        /// <summary>
        /// Handle to the ElbeRix host form. Can be required for some controls
        /// </summary>
        public long HostFormHandle { get; set; }

        /// <summary>
        /// When true you cannot use Metadata from a cache, always make a new call to the server
        /// </summary>
        public bool UseOnlyNonCachedMetadata { get; set; }

        /// <summary>
        /// Eventaggregator that is used in the flow to collect specific events
        /// </summary>
        public IEventAggregator EventAggregator { get; set; }
    }
}
