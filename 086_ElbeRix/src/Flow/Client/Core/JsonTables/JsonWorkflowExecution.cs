/*
 * SQLite row holding a serialized workflow execution with its user name and environment, keyed by
 * the execution's Guid string.
 */
using Cirrious.MvvmCross.Community.Plugins.Sqlite;

namespace ElbeRix.Flow.Client.Core.JsonTables
{
    public class JsonWorkflowExecution
    {
        [PrimaryKey]
        public string Guid { get; set; }
        public string UserName { get; set; }
        public string Environment { get; set; }
        public string WorkflowExecution { get; set; }
    }
}
