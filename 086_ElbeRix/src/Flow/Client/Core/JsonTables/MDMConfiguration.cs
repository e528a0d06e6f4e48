/*
 * SQLite row keyed by the int DummyKey, holding server, user name, language and environment
 * strings.
 */
using System;
using Cirrious.MvvmCross.Community.Plugins.Sqlite;

namespace ElbeRix.Flow.Client.Core.JsonTables
{
    public class MDMConfiguration
    {
        [PrimaryKey]
        public int DummyKey { get; set; }
        public string Server { get; set; }
        public string UserName { get; set; }
        public string Language { get; set; }
        public string Environment { get; set; }
    }
}
