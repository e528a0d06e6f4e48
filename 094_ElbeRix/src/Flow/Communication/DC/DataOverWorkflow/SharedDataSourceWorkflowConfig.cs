/*
 * Describes a workflow used as a data source: its Guid and name, the table variable that feeds it,
 * its query settings and an output object that lists table variable names. The Input constant
 * gives a fixed variable name. SharedDataSourceWorkflowRequest reuses the Guid and query settings,
 * but it sends real rows instead of a variable.
 */
using System;
using ElbeRix.Flow.Communication.DC.Engine;
using ElbeRix.Flow.Communication.DC.QuerySettings;

namespace ElbeRix.Flow.Communication.DC.DataOverWorkflow
{
    public class SharedDataSourceWorkflowConfig
    {
        #region ***Constant***

        /// <summary>
        /// This is a public const, so its value is copied into each calling assembly at compile
        /// time. Changing it needs those callers rebuilt.
        /// </summary>
        public const string INPUT_VARIABLE_NAME = "Input";

        #endregion

        #region ***Fields***

        private Guid workflowIdentifier;
        private string workflowName;
        /// <summary>
        /// Typed as SharedTableVariable, unlike the request's Input, which is a SharedTable of
        /// field names and rows.
        /// </summary>
        private SharedTableVariable input;
        private SharedQuerySettings querySettings;
        private SharedDataSourceWorkflowOutput output;

        #endregion

        #region ***Properties***

        public Guid WorkflowIdentifier
        {
            get { return workflowIdentifier; }
            set { workflowIdentifier = value; }
        }

        public string WorkflowName
        {
            get { return workflowName; }
            set { workflowName = value; }
        }

        public SharedTableVariable Input
        {
            get { return input; }
            set { input = value; }
        }

        public SharedQuerySettings QuerySettings
        {
            get { return querySettings; }
            set { querySettings = value; }
        }	

        public SharedDataSourceWorkflowOutput Output
        {
            get { return output; }
            set { output = value; }
        }
        #endregion
    }
}
