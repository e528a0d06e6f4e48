/*
 * SQLite table row keyed by the Guid string, storing ExecutionInfo text with its user name and
 * environment.
 */
using Cirrious.MvvmCross.Community.Plugins.Sqlite;

namespace ElbeRix.Flow.Client.Core.JsonTables
{
    internal class JsonWorkflowExecutionInfo
    {
        [PrimaryKey]
        public string Guid { get; set; }
        public string UserName { get; set; }
        public string Environment { get; set; }
        public string ExecutionInfo { get; set; }
    }
}
