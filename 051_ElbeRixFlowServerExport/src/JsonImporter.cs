/*
 * Restores monitored applications from exported JSON by deserializing a backup-capable object and
 * writing it into the source's monitored-application store.
 */
using ElbeRix.Flow.Server.DataSource;
using ElbeRix.Flow.Server.DataSource.Crud;
using ElbeRix.Flow.Server.DataSource.Crud.Impl.MonitoredApplication;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Server.Export
{
	internal static class JsonImporter
	{
		internal static void Import( IServerDataSource source, string chunk )
		{
			new JsonDotNetSerializer().Deserialize<CrudMonitoredApplicationSourceAsBackupable>(chunk).WriteToStore((source.MonitoredApplicationSource as ITableDeclarant).Store);
		}
	}
}
