/*
 * SQLite row holding a workflow string under a string Guid primary key.
 */
using Cirrious.MvvmCross.Community.Plugins.Sqlite;

namespace ElbeRix.Flow.Client.Core.JsonTables
{
    public class JsonWorkflow
    {
        [PrimaryKey]
        public string Guid { get; set; }
        public string Workflow { get; set; }
    }
}
