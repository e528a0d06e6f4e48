/*
 * Runs the command-line operation described by ParsedArgs: creating a new database, importing or
 * exporting. SQL Server is used when a connection string is given and the SQLite source otherwise.
 * Azure blob vaults are used when an account name is given and folder vaults under the data path
 * otherwise. The new, import and export steps run in that order, each when its flag is set. The
 * new step returns no code, and any exception is logged and becomes UnknownError.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Cryptography;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DataSource;
using ElbeRix.Flow.Server.DataSource.FileBased.Crud;
using ElbeRix.Flow.Server.DataSource.SQLServerBased.Crud;
using ElbeRix.Flow.Server.Vault;
using ElbeRix.Framework.DotNet.Storage;
using ElbeRix.Framework.Diagnostic.Log;

namespace ElbeRix.Flow.Server.Export
{
	public class ImpExEngine
	{
		private static Action<string> LogAction = Console.WriteLine;

		// ReSharper disable once SuggestBaseTypeForParameter
		public static ExitCodeEnum DoOperation( INcLogger ncLogger, ParsedArgs args, Action<string> logAction = null )
		{
			ExitCodeEnum res = ExitCodeEnum.Success;
			if (logAction == null)
				logAction = LogAction;
			try
			{
				// Argument errors stop here before any database or store is touched. The "Invalid
				// operation" line always goes to the console, while the help text goes to the log
				// action.
				if ( args.Error != ExitCodeEnum.Success)
				{
					Console.WriteLine("Invalid operation");
					PrintHelp( logAction );

					return ExitCodeEnum.InvalidOperation;
				}

				if (args.IsNew)
				{
					//Create a new source, store
					Source( ncLogger, args, VaultContainer( args ), true );
					Stores( args );
					logAction.Invoke( "Database is ready" );
					logAction.Invoke( "Add the appropriate parameters to the server configuration file, and you are good to go." );
				}

				if ( args.IsImport )
				{
					// Source and stores are passed as factories so Import builds them only after
					// the existing Data folder has been moved aside. A failed backup therefore
					// also skips the table removal that Source does for an import.
					res = Import.DoImport(
						args.FolderName,
						args.ZipName,
						() => Source( ncLogger, args, VaultContainer( args ) ),
						() => Stores(args),
						logAction,
						args.DBOnly
						);
					if( res == ExitCodeEnum.Success ) logAction( "Import done" );
				}

				if ( args.IsExport )
				{
					// Export builds its source and stores at once. Source drops no tables here,
					// because ParsedArgs rejects import together with export and -n alone gives no
					// zip name.
					res = Export.DoExport(
						args.ZipName,
						Source( ncLogger, args, VaultContainer( args ) ),
						Stores(args),
						logAction,
						args.DBOnly
						);
					if (res == ExitCodeEnum.Success) logAction("Export done");

				}
			}
			catch( Exception e)
			{
				// Only the exception message is logged; the stack trace is dropped.
				logAction( "Unhandled exception:" );
				logAction( e.Message );

				res = ExitCodeEnum.UnknownError;
			}
			return res;
		}


		private static IExtendedServerDataSource Source(INcLogger ncLogger, ParsedArgs args, VaultContainer vc, bool isNew = false )
		{
			IExtendedServerDataSource res = null;
			if ( !string.IsNullOrWhiteSpace(args.ConnectionString) )
			{
				CrudSqlServerDataSource sqlServerSource = new CrudSqlServerDataSource( ncLogger, args.ConnectionString, vc, new ForArchive() );
				// Only an import or a new database starts from empty tables; an export reads them as they are.
				if( isNew || args.IsImport ) sqlServerSource.RemoveAllTables();
				sqlServerSource.InitDatabase();
				// Only a new database is seeded, with an initial admin whose password is hashed
				// first and with English as its language. The SQLite branch does no removal, init
				// or seeding.
				if( isNew ) sqlServerSource.SeedDatabase(
					SharedUserProfile.InitialAdmin( 
						args.AdminName,  HashProvider.ComputeHash( args.AdminPassword )
						),
					SharedLanguage.English()
					);

				res = sqlServerSource;
			}
			else
			{
				res = new CrudSqliteDataSource( ncLogger, args.DataPath, vc, new ForArchive() );
			}
			return res;
		}

		private static VaultContainer VaultContainer( ParsedArgs args )
		{
			// A blank account name means folder vaults under FolderName\Data. Otherwise the vaults
			// are blob vaults built from the account name and key, and the data path is not used.
			return string.IsNullOrWhiteSpace(args.AccountName)
				? VaultContainerFactory.AllVaults(args.DataPath)
				: ElbeRix.Flow.Server.Vault.Azure.VaultContainerFactory.AllVaults(
					new VaultSettings()
					{
						Type = FileOrBlobEngine.BlobBased,
						AccountKey = args.AccountKey,
						AccountName = args.AccountName
					}
				);
		}

		private static Dictionary<string, Tuple<IVaultStore, string[]>> Stores(ParsedArgs args)
		{
			return string.IsNullOrWhiteSpace(args.AccountName)
				? VaultContainerFactory.Stores( args.DataPath )
				: ElbeRix.Flow.Server.Vault.Azure.VaultContainerFactory.Stores( args.AccountName, args.AccountKey );
		}


		private static void PrintHelp( Action<string> logAction )
		{
			logAction("---------------------------------------");
			logAction( "Argument 1: -e / -i -> Export / Import" );
			logAction( "Argument 2: Source path" );
			logAction( "Argument 3: Target path" );

			logAction( "If database = SQL server add a command for the connectionstring" );
			logAction( "Argument 4: -c" );
			logAction( "Argument 5: ConnectionString" );

			logAction( "If you are using Azure blob store add arguments for the azure account name and key" );
			logAction( "Argument 6: -a" );
			logAction( "Argument 7: Azure account Name" );
			logAction( "Argument 7: Azure accunt Key");

			logAction("If you are using a SQL Server and an Azure Account for the files, argument 3 (Target path) should be omitted.");
			logAction("---------------------------------------" );

			logAction( "Example Export:" );
			logAction( "-e \"C:\\FlowInstallation\\Data\" \"C:\\Backups\\today.fzip\"" );
			logAction( "Example Import:" );
			logAction( "-i \"C:\\Backups\\yesterday.fzip\" \"C:\\FlowInstallation\\Data\"" );
		}
	}
}
