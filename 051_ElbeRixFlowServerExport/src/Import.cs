/*
 * Restores an archive written by the export. DoImport checks that the zip exists, moves the
 * existing Data folder aside and copies Portal to a backup. Only then does it create the source
 * and fill it from source.data. Monitored applications come from source.jdata and, when a storage
 * path is given, from an older SQLite entry. Unless the database-only flag is set, vault files
 * then move from the still-open archive into the stores. DoImport sets the static LogAction before
 * any helper logs.
 */
using ElbeRix.Flow.Communication.DC.Monitoring;
using ElbeRix.Flow.Server.DataSource;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Framework.DotNet.Storage;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using BorrowedSqlite;

namespace ElbeRix.Flow.Server.Export
{
	internal static class Import
	{
		private static Action<string> LogAction;

		internal static ExitCodeEnum DoImport(
			string storagePath,
			string zipPath,
			Func<IExtendedServerDataSource> createSource,
			Func<Dictionary<string, Tuple<IVaultStore, string[]>>> createStores,
			Action<string> logAction,
			bool isDbOnly
		)
		{
			if (!File.Exists(zipPath)) return ExitCodeEnum.InvalidFilename;

			LogAction = logAction;
			// A failed backup returns FileLocked and skips every later step, so no source is
			// created and nothing is written.
			ExitCodeEnum res = BackupIfExists("Data", storagePath);

			if (res == ExitCodeEnum.Success)
			{
				// Portal is copied rather than moved, so it stays in place next to its backup
				// copy.
				CopyAllIfExists("Portal", storagePath);

				IExtendedServerDataSource source = createSource();
				ZipArchive archive = ImportAllSourcesExceptMonitored(source, zipPath);
				ImportMonitoredSource(archive, source, storagePath);

				
				if (isDbOnly)
				{
					logAction("Skipping files, DbOnly is set");
				}
				else
				{
					Dictionary<string, Tuple<IVaultStore, string[]>> stores = createStores();
					LogAction( "Import Files." );
					LogAction( DateTime.Now.ToString() );
					// Is613 is true when any entry path contains a backslash, then the first store
					// key, then \files. It is handed to ZipStores as the third argument, which the
					// export sets to false; First throws if there are no stores.
					var Is613 = archive.Entries.Any(e => e.FullName.Contains("\\" + stores.Keys.First() + "\\files"));
					Task.Run( () =>
						{
							return VaultMover.MoveVaults(
								ZipStoreFactory.ZipStores(archive, stores, Is613),
								stores,
								LogAction
							).AsTask();
						}
					).GetAwaiter().GetResult();
				}


				LogAction( DateTime.Now.ToString() );
			}

			return res;
		}


		private static ExitCodeEnum BackupIfExists( string whatToBackup, string storagePath )
		{
			// A blank storage path or a missing Data folder means there is nothing to back up, and
			// that counts as success.
			if (string.IsNullOrWhiteSpace(storagePath)) return ExitCodeEnum.Success;

			string pathTo = System.IO.Path.Combine(storagePath, whatToBackup);

			if (!Directory.Exists(pathTo)) return ExitCodeEnum.Success;

			if( !RenameExistingDBToBackupFolder(pathTo, BackupFolder(pathTo, whatToBackup) ) )
			{
				LogAction( "Failed to backup data folder " + pathTo + " import failed. Try to unlock the files or state another folder to import the files to." );
				return ExitCodeEnum.FileLocked;
			}

			return ExitCodeEnum.Success;
		}

		private static string BackupFolder( string pathTo, string whatTo )
		{
			// Trailing separators are trimmed because GetParent of a path ending in a separator
			// returns that folder itself. For example, C:\Flow\Data\ gives a backup folder in
			// C:\Flow named Data-backup_ plus day-month-year and hhmm, where hh is the 12-hour
			// hour.
			return Path.Combine(
				Directory.GetParent(
					pathTo.TrimEnd(new[] { '\\' }).TrimEnd(new[] { '/' })
				).FullName,
				string.Format(
					"{0}-backup_{1:dd-MM-yyyy-hhmm}",
					whatTo,
					DateTime.Now
				)
			);
		}

		private static void CopyAll( DirectoryInfo source, DirectoryInfo target )
		{
			Directory.CreateDirectory( target.FullName );

			// Copy each file into the new directory.
			foreach( FileInfo fi in source.GetFiles() )
			{
				LogAction( string.Format( @"Copying {0}\{1}", target.FullName, fi.Name ) );
				fi.CopyTo( Path.Combine( target.FullName, fi.Name ), true );
			}

			// Copy each subdirectory using recursion.
			foreach( DirectoryInfo diSourceSubDir in source.GetDirectories() )
			{
				DirectoryInfo nextTargetSubDir = target.CreateSubdirectory( diSourceSubDir.Name );
				CopyAll( diSourceSubDir, nextTargetSubDir );
			}
		}

		private static void CopyAllIfExists( string whatToCopy, string storagePath )
		{
			if (string.IsNullOrWhiteSpace(storagePath)) return;
			string pathTo = System.IO.Path.Combine(storagePath, whatToCopy);
			if ( Directory.Exists( pathTo ) )
				CopyAll( new DirectoryInfo(pathTo), new DirectoryInfo( BackupFolder(pathTo, whatToCopy) ) );
		}

		private static ZipArchive ImportAllSourcesExceptMonitored( IExtendedServerDataSource source, string backupPath )
		{
			LogAction( "Create working directory." );
			source.Reset();


			LogAction( "Open fzip file." );
			ZipArchive zf = ZipFile.Open( backupPath, ZipArchiveMode.Read );

			LogAction( "Reading & Importing source data (might take some time...)" );
			// First throws when the archive has no source.data entry. The exception reaches
			// DoOperation and ends as UnknownError.
			using( Stream s = zf.Entries.First( e => e.FullName.Equals( "source.data" ) ).Open() )
			using( XmlReader r = XmlReader.Create(s) )
			{
				new SourceImporter().ImportSources( r, source );
			}
			LogAction( "Reading & importing source data complete." );

			// The archive is returned still open because the monitored-data and file steps read
			// its entries later.
			return zf;
		}

		private static void ImportMonitoredSource(
			ZipArchive archive,
			IExtendedServerDataSource source,
			string storagePath
		)
		{
			// The old SQLite entry is read only when a storage path is given, while the JSON entry
			// is always tried. A missing or empty entry of either kind is skipped.
			if (!string.IsNullOrWhiteSpace(storagePath)) 
				ImportOldMonitored(
					archive.Entries.FirstOrDefault( e => e.FullName.Equals("monitored.applications.db") ),
					Path.Combine( "Data", storagePath ),
					source.MonitoredApplicationSource
				);
			ImportNewMonitored(
				archive.Entries.FirstOrDefault( e => e.FullName.Equals("source.jdata") ),
				source
				);
		}

		private static void ImportNewMonitored( 
			ZipArchiveEntry entry,
			IServerDataSource source
		)
		{
			if (entry == null || entry.Length == 0) return;

			string chunk;
			using( Stream t = entry.Open() )
			using( StreamReader sr = new StreamReader(t) )
			{
				LogAction( "Read json source data." );
				chunk = sr.ReadToEnd();
			}

			LogAction( "Import jsonsource data." );
			JsonImporter.Import( source, chunk );
		}

		private static void ImportOldMonitored( 
			ZipArchiveEntry entry, 
			string storagePath,
			IMonitoredApplicationSource newMonitored
		)
		{
			if (entry == null || string.IsNullOrWhiteSpace(storagePath) || entry.Length == 0) return; 

			LogAction( "Monitored Applications DB start." );

			string tempMonitoredFolder = Path.Combine( storagePath, "oldMonitored" );
			Directory.CreateDirectory(tempMonitoredFolder);

			// The entry is extracted to storagePath\oldMonitored\db, overwriting any earlier copy,
			// so the SQLite connection can open it as a file.
			entry.ExtractToFile( Path.Combine( tempMonitoredFolder, "db" ), true );
			LogAction( " Copy of Monitored Applications DB File complete." );

			SQLiteConnection monitoredDB = new SQLiteConnection( Path.Combine( tempMonitoredFolder, "db" ) );

			LogAction( " Copying posts" );
			List<SQLiteConnectionExtensions.TableName> tlst = SQLiteConnectionExtensions.AllTables(monitoredDB);
			foreach (SQLiteConnectionExtensions.TableName tableName in tlst)
			{
				LogAction( "Copying " +  tableName.name );
				List<SQLiteConnectionExtensions.DynamicTableRecord> dta = SQLiteConnectionExtensions.QueryDynamicTableAllPosts(monitoredDB, tableName.name);
				foreach (SQLiteConnectionExtensions.DynamicTableRecord dktr in dta)
				{
					SharedMonitoringApplicationInstance newLog = new SharedMonitoringApplicationInstance();
					newLog.InstanceIdenfier = dktr.Id;
					// A start value that is not a DateTime becomes the current time, and an end
					// value that is not a DateTime becomes null.
					newLog.StartTime = dktr.Values["__startTime"] as DateTime? ?? DateTime.Now;
					newLog.EndTimeOrNull = dktr.Values["__endTime"] as DateTime?;
					// End times in year 1 (DateTime.MinValue) or year 1753 (the lowest year of SQL
					// Server's datetime) are also cleared to null.
					if (
						newLog.EndTimeOrNull.HasValue &&
						(
							newLog.EndTimeOrNull.Value.Year == 1 ||
							newLog.EndTimeOrNull.Value.Year == 1753
						)
					) newLog.EndTimeOrNull = null;

					// All columns except the three reserved keys become string properties, and a
					// null value is stored as an empty string.
					foreach (
						KeyValuePair<string, object> pp in ((Dictionary<string, object>)dktr.Values)
							.Where(
								itm =>
									!itm.Key.Equals("__startTime") && 
									!itm.Key.Equals("__endTime") && 
									!itm.Key.Equals("__isEnded")
							)
						) 
						newLog.PublicProperties.Add(pp.Key, pp.Value != null ? pp.Value.ToString() ?? "" : "");

					newMonitored.RegisterOrUpdateInstance( tableName.name, newLog );
				}
			}
			monitoredDB.Close();
			monitoredDB.Dispose();


			try
			{
				// The folder is deleted 1.5 s after the database is closed. Any failure is
				// swallowed, so a leftover oldMonitored folder never fails the import.
				Thread.Sleep(1500);
				System.IO.Directory.Delete(tempMonitoredFolder, true);
			}
			catch
			{
				
			}
			LogAction( " Copying monitoring posts done..." );
		}

		private static bool RenameExistingDBToBackupFolder( string source, string dest )
		{
			// Tries the move three times, logging tries 0 to 2. It waits 500, 1000 and then 2000
			// ms after each failure, the last one included, before returning false.
			for (int ix = 0; ix < 3; ix++)
			{
				LogAction( $"Rename existing data to backup folder, try: {ix}.");
				try
				{
					System.IO.Directory.Move(source, dest );
					LogAction( "Rename existing data to backup folder end." );
					return true;
				}
				catch (Exception e)
				{
					LogAction( e.Message );
					Thread.Sleep((int) (500 * Math.Pow( 2.0, ix )));
				}
			}

			return false;
		}
	}
}
