/*
 * Serializes the monitored-application store to JSON by loading it into a backup-capable object
 * and passing that object to the serializer.
 */
using ElbeRix.Flow.Server.DataSource;
using ElbeRix.Flow.Server.DataSource.Crud;
using ElbeRix.Flow.Server.DataSource.Crud.Impl.MonitoredApplication;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Server.Export
{
	internal static class JsonExporter
	{
		internal static string Export( ICrudStore store )
		{
			ISerializer serializer = new JsonDotNetSerializer();
			ICanBackup temp = new CrudMonitoredApplicationSourceAsBackupable();
			temp.ReadFromStore( store );
			return serializer.Serialize( temp );
		}
	}
}
