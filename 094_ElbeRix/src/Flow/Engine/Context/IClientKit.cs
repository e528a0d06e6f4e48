/*
 * Bundles the serialization formatter and writer, the unpacking type resolver and the SQLite
 * platform as read-only properties.
 */
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;

namespace ElbeRix.Flow.Engine.Context
{
    public interface IClientKit
    {
        Formatter Formatter { get; }
        Writer Writer { get; }
        IUnpackingTypeResolver TypeResolver { get; }
        ISQLitePlatform SQLitePlatform { get; }
    }
}
