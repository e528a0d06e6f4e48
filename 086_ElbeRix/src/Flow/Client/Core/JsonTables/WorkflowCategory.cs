/*
 * SQLite row keyed by a Guid, holding a category name, its user name and environment, and a
 * visibility flag.
 */
using System;
using Cirrious.MvvmCross.Community.Plugins.Sqlite;

namespace ElbeRix.Flow.Client.Core.JsonTables
{
    public class WorkflowCategory
    {
        [PrimaryKey]
        public Guid Guid { get; set; }
        public string Name { get; set; }
        public string UserName { get; set; }
        public string Environment { get; set; }
        public bool IsVisible { get; set; }
    }
}
