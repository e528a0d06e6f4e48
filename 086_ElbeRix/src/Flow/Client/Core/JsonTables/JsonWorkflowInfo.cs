/*
 * SQLite row with an auto-increment int key; Guid and Path are plain columns, so the table does
 * not keep them unique.
 */
using Cirrious.MvvmCross.Community.Plugins.Sqlite;

namespace ElbeRix.Flow.Client.Core.JsonTables
{
    public class JsonWorkflowInfo
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string Path { get; set; }
        public string Guid { get; set; }
        public string UserName { get; set; }
        public string Environment { get; set; }
        public string WorkflowInfo { get; set; }
    }
}
