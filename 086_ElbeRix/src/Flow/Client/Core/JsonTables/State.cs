/*
 * SQLite row keyed by the int DummyKey, holding a token, three Json-named text columns, user name,
 * environment, language and an online flag.
 */
using System;
using Cirrious.MvvmCross.Community.Plugins.Sqlite;

namespace ElbeRix.Flow.Client.Core.JsonTables
{
    public class State
    {
        [PrimaryKey]
        public int DummyKey { get; set; }
        public string Token { get; set; }
        public string JsonSystemUsers { get; set; }
        public string JsonUserCustomProperties { get; set; }
        public string JsonEnvironmentCustomProperties { get; set; }
        public string UserName { get; set; }
        public string Environment { get; set; }
        public string Language { get; set; }
        public bool IsOnline { get; set; }
    }
}
