/*
 * SQLite row keyed by the int DummyKey, holding one Language string.
 */
using Cirrious.MvvmCross.Community.Plugins.Sqlite;

namespace ElbeRix.Flow.Client.Core.JsonTables
{
    public class OldLanguage
    {
        [PrimaryKey]
        public int DummyKey { get; set; }
        public string Language { get; set; }
    }
}
