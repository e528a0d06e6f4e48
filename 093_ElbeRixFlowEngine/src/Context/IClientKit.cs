/*
 * Groups the serialization helpers and the SQLite platform that a client supplies; SessionContext
 * forwards each of them.
 */
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;
using ElbeRix.Framework.Serialization;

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
