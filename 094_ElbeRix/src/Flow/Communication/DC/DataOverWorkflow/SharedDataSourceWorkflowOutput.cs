/*
 * Lists the names of the table variables a workflow data source produces. The list is null until
 * assigned and may hold duplicates.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.DataOverWorkflow
{
    public class SharedDataSourceWorkflowOutput
    {
        #region ***Fields***

        private List<string> tableVariableNames;

        #endregion

        #region ***Properties***

        public List<string> TableVariableNames
        {
            get { return tableVariableNames; }
            set { tableVariableNames = value; }
        }

        #endregion
    }
}
