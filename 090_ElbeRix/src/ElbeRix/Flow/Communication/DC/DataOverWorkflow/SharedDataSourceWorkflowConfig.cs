/*
 * Describes how a data source workflow is wired: which workflow to run, the table variable and
 * global variables it receives, its query settings, and the names of the table variables it
 * returns.
 */
using ElbeRix.Flow.Communication.DC.Engine;
using ElbeRix.Flow.Communication.DC.QuerySettings;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.DataOverWorkflow
{
    public class SharedDataSourceWorkflowConfig
    {
        /// <summary>
        /// These values match the names of the Input and GlobalVariables properties.
        /// </summary>
        public const string INPUT_VARIABLE_NAME = "Input";
        public const string GLOBAL_VARIABLES_VARIABLE_NAME = "GlobalVariables";

        public Guid WorkflowIdentifier { get; set; }

        public string WorkflowName { get; set; }

        public SharedTableVariable Input { get; set; }
        public Dictionary<string, string> GlobalVariables { get; set; }
        public SharedQuerySettings QuerySettings { get; set; }
        public SharedDataSourceWorkflowOutput Output { get; set; }
    }

    public class SharedDataSourceWorkflowOutput
    {
        public List<String> TableVariableNames { get; set; }
    }
}
