/*
 * Carries one call to run a workflow as a data source: the workflow's Guid, a language code, two
 * cache flags, an input table, query settings, the name of the output variable to return and
 * external credentials. Where SharedDataSourceWorkflowConfig describes the workflow through a
 * variable and a list of output names, this request sends actual SharedTable rows and names a
 * single output. Every member is an unchecked field behind a get/set property.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Communication.DC.Engine;
using ElbeRix.Flow.Communication.DC.QuerySettings;

namespace ElbeRix.Flow.Communication.DC.DataOverWorkflow
{
    public class SharedDataSourceWorkflowRequest
    {
        #region ***Fields***

        private Guid workflowIdentifier;
        private string languageCode;
        /// <summary>
        /// Both cache flags default to false when not set.
        /// </summary>
        private bool refreshWorkflowCache;
        private bool useIndividualCache;
        private SharedTable input;
        private SharedQuerySettings querySettings;
        /// <summary>
        /// A single name, while the config's output holds a list. Nothing here checks that this
        /// name appears in that list.
        /// </summary>
        private string outputVariableName;
        /// <summary>
        /// Exposed as a List here, whereas SharedFlowCredential exposes the same element type as
        /// IEnumerable. It is null until assigned.
        /// </summary>
        private List<SharedExternalCredential> externalCredentials;
        #endregion

        #region ***Properties***

        public Guid WorkflowIdentifier
        {
            get { return workflowIdentifier; }
            set { workflowIdentifier = value; }
        }

        public string LanguageCode
        {
            get { return languageCode; }
            set { languageCode = value; }
        }

        public bool RefreshWorkflowCache
        {
            get { return refreshWorkflowCache; }
            set { refreshWorkflowCache = value; }
        }

        public bool UseIndividualCache
        {
            get { return useIndividualCache; }
            set { useIndividualCache = value; }
        }

        public SharedTable Input
        {
            get { return input; }
            set { input = value; }
        }	
        
        public SharedQuerySettings QuerySettings
        {
            get { return querySettings; }
            set { querySettings = value; }
        }

        public string OutputVariableName
        {
            get { return outputVariableName; }
            set { outputVariableName = value; }
        }

        public List<SharedExternalCredential> ExternalCredentials
        {
            get { return externalCredentials; }
            set { externalCredentials = value; }
        }
        #endregion
    }
}
