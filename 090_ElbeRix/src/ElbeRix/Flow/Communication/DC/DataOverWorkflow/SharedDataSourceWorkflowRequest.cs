using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Communication.DC.Engine;
using ElbeRix.Flow.Communication.DC.QuerySettings;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.DataOverWorkflow
{
    /// <summary>
    ///     Represents an execution request for a reporting workflow
    /// </summary>
    public class SharedDataSourceWorkflowRequest
    {
        /// <summary>
        ///     Gets or sets the workflow identifier.
        /// </summary>
        /// <value>
        ///     The workflow identifier.
        /// </value>
        public Guid WorkflowIdentifier { get; set; }
        /// <summary>
        ///     Gets or sets the currently active portletId on the frontend
        /// </summary>
        /// <value>
        ///     The portletId.
        /// </value>
        public int? PortletId { get; set; }
        /// <summary>
        ///     Gets or sets the language code.
        /// </summary>
        /// <value>
        ///     The language code.
        /// </value>
        public string LanguageCode { get; set; }

        /// <summary>
        /// Gets or set if the internal cashing of the workflow should be refreshed
        /// </summary>
        public bool RefreshWorkflowCache { get; set; }

        /// <summary>
        /// Gets or set if the simplified individual cache should be used to improve peformance
        /// </summary>
        public bool UseIndividualCache { get; set; }

        /// <summary>
        /// Gets or sets the input table.
        /// </summary>
        /// <value>The input.</value>
        public SharedTable Input { get; set; }
        /// <summary>
        /// Gets or sets the global variables, maps id of variable to value
        /// </summary>
        public Dictionary<string, string> GlobalVariables { get; set; }
        /// <summary>
        /// Gets or sets the query settings.
        /// </summary>
        /// <value>The query settings.</value>
        public SharedQuerySettings QuerySettings { get; set; }

        /// <summary>
        /// Gets or sets the nameof the output variable
        /// </summary>
        public string OutputVariableName { get; set; }

        /// <summary>
        /// External Credential list that are extended from basic credentials to allow a domain value
        /// </summary>
        public ICollection<SharedExternalCredential> ExternalCredentials { get; set; }

        /// <summary>
        ///  Flow user bearerToken
        /// </summary>
        public string AccessToken { get; set; }
    }
}
