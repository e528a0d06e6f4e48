/*
 * SQLite table row storing a server address under an integer primary key.
 */
using Cirrious.MvvmCross.Community.Plugins.Sqlite;

namespace ElbeRix.Flow.Client.Core.JsonTables
{
    public class Configuration
    {
        [PrimaryKey]
        public int DummyKey { get; set; }
        public string ServerAddress { get; set; }
    }

}
