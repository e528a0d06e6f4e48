/*
 * Writes a backup archive. The database sources are exported to XML as the entry source.data, and
 * the monitored-application store is serialized to JSON as source.jdata. Unless the database-only
 * flag is set, the vault stores' files are then copied into the same zip through zip-backed
 * stores. Any file already at the target path is deleted first.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using System.Xml.Linq;
using ElbeRix.Flow.Server.DataSource;
using ElbeRix.Flow.Server.DataSource.Crud;
using ElbeRix.Framework.DotNet.Storage;

namespace ElbeRix.Flow.Server.Export
{
	internal class Export
	{
		internal static ExitCodeEnum DoExport(
			string targetPath,
			IServerDataSource source,
			System.Collections.Generic.Dictionary<string, Tuple<IVaultStore, string[]>> stores,
			Action<string> logAction,
			bool isDbOnly
		)
		{
			if (File.Exists( targetPath )) File.Delete( targetPath );

			logAction( "Reading database..." );
			XElement sourceXml = new SourceExporter().ExportSources( source );

			using( FileStream fs = new FileStream( targetPath, FileMode.Create ) )
			using( ZipArchive a = new ZipArchive( fs, ZipArchiveMode.Create ) )
			{
				ZipArchiveEntry dataEntry = a.CreateEntry( "source.data", CompressionLevel.Fastest );

				logAction( "Writing source data" );

				using( StreamWriter writer = new StreamWriter(dataEntry.Open()) )
					writer.Write( sourceXml );

				logAction( "Writing Monitored Applications DB" );
				ZipArchiveEntry monitoringEntry = a.CreateEntry( "source.jdata", CompressionLevel.Fastest );
				string chunk = JsonExporter.Export( (source.MonitoredApplicationSource as ITableDeclarant).Store );
				using( StreamWriter writer = new StreamWriter( monitoringEntry.Open() ) )
					writer.Write( chunk );


				if( isDbOnly )
				{
					logAction.Invoke("skipping files, dbOnly is set");
				}
				else
				{
					logAction( "Writing files" );
					// The vault copy is awaited synchronously, so every file entry is written
					// before the using blocks dispose the archive and its stream. Here the real
					// stores are the source and the zip stores are the target.
					Task.Run( () =>
						{
							return VaultMover.MoveVaults(
								stores,
								ZipStoreFactory.ZipStores(a, stores, false),
								logAction
								).AsTask();
						}
					).GetAwaiter().GetResult();
				}
					
				return ExitCodeEnum.Success;
			}

		}
	}
}
