/*
 * Parses command-line arguments into flags and paths. Each -flag sets the current operation, and
 * every following plain argument goes to that operation's parser until the next flag, so values
 * fill slots in order. Parsing stops at the first unknown flag. Afterwards a lone export value is
 * moved to the zip name, and InvalidArgs sets Error when the combination cannot form a new, import
 * or export run.
 */
using System;
using System.IO;
using System.Linq;

namespace ElbeRix.Flow.Server.Export
{
	public class ParsedArgs
	{
		internal string AccountName
		{ get; private set; }

		internal string AccountKey
		{ get; private set; }

		internal string AdminName
		{ get; private set; }

		internal string AdminPassword
		{ get; private set; }

		internal string ConnectionString
		{ get; private set; }
		
		internal ExitCodeEnum Error
		{ get; private set; } = ExitCodeEnum.Success;

		internal bool DBOnly
		{ get; private set; } 
		
		internal string FolderName
		{ get; private set; }

		internal string DataPath
		{ get { return Path.Combine( FolderName, "Data" ); } }

		internal bool IsExport
		{ get; private set; }
		
		internal bool IsImport
		{ get; private set; }
		
		internal bool IsNew
		{ get; private set; } = false;
		
		internal string ZipName
		{ get; private set; }

		private bool hasAzureArgs = false;
		private string currentOperation = "";
		private readonly string[] validOperations = { "i", "e", "c", "a", "n", "dbonly" };
		private bool hasConnection = false;

		public ParsedArgs( string[] args )
		{
			string[] cleanedArgs = args.Where( itm => !string.IsNullOrWhiteSpace(itm) ).ToArray();
			Error = ExitCodeEnum.Success;
			bool invalidOperation = false;
			System.Collections.Generic.Dictionary<ArgType, Action<int>> argumentHandlers = new System.Collections.Generic.Dictionary<ArgType, Action<int>>() 
			{ 
				{ ArgType.InvalidOperation, ix => invalidOperation = true }, 
				{ ArgType.ValidOperation, ix => {
					currentOperation = cleanedArgs[ix].TrimStart(new[] { '-' }).Trim().ToLower();
					if( currentOperation == "dbonly")
						DBOnly = true;
				} },
				{ ArgType.Argument, ix => ParseArgument( cleanedArgs[ix]) }
			};

			// Fewer than three non-blank arguments set ToFewArguments, but parsing continues and a
			// later error code can replace it.
			if( cleanedArgs.Length < 3 ) Error = ExitCodeEnum.ToFewArguments;

			int argIndex;
			for ( argIndex=0; argIndex < cleanedArgs.Length && !invalidOperation; argIndex++)
			{
				argumentHandlers[ GetArgumentType( cleanedArgs[ argIndex ] ) ].Invoke( argIndex );
			}

			if( invalidOperation )
				Error = ExitCodeEnum.InvalidOperation;
			// With -e and one value, such as -e backup.fzip, that value first lands in FolderName.
			// It is moved here to ZipName, which leaves FolderName empty for the SQL Server plus
			// Azure case.
			if( IsExport && !String.IsNullOrWhiteSpace(FolderName) && String.IsNullOrWhiteSpace(ZipName) )
			{
				ZipName = FolderName;
				FolderName = "";
			}


			if( InvalidArgs() ) Error = ExitCodeEnum.InvalidArguments;
		}

		private ArgType GetArgumentType( string arg )
		{
			arg = arg.Trim();
			ArgType res = ArgType.Argument;

			if (arg.StartsWith("-"))
			{
				// The match is exact and case-sensitive on the text after one dash, so -E or --e
				// is an invalid operation.
				if ( !validOperations.Any( itm => itm == arg.Substring(1) ) )
					return ArgType.InvalidOperation;

				return ArgType.ValidOperation;
			}

			return res;
		}

		private void ParseArgument( string arg )
		{
			// A plain argument before any flag, or after -dbonly, has no entry for the current
			// operation and marks the arguments as invalid.
			if( new System.Collections.Generic.Dictionary<string, Action>()
			{
				{
					"e", () =>
					{
						// For -e the first value is the folder and the second is the zip. For -i
						// the order is reversed: zip first, then folder. In both cases any later
						// value overwrites the second slot.
						if (string.IsNullOrWhiteSpace(FolderName)) FolderName = arg;
						else ZipName = arg;
						IsExport = true;
					}
				},
				{
					"i", () =>
					{
						if (string.IsNullOrWhiteSpace(ZipName)) ZipName = arg;
						else FolderName = arg;
						IsImport = true;
					}
				},
				{
					"c", () =>
					{
						// Only the first -c value is kept, but the flag is recorded even when its
						// value is ignored.
						if (string.IsNullOrWhiteSpace(ConnectionString)) ConnectionString = arg;
						hasConnection = true;
					}
				},
				{
					"a", () =>
					{
						// The first -a value is the account name, and every later value overwrites
						// the key.
						if( string.IsNullOrWhiteSpace(AccountName) )
							AccountName = arg;
						else
							AccountKey = arg;
						hasAzureArgs = true;
					}
				},
				{
					"n", () =>
					{
						IsNew = true;

						// Values after -n fill admin name, password and folder in that order, and
						// any extra values are ignored.
						if (string.IsNullOrWhiteSpace(AdminName)) AdminName = arg;
						else if (string.IsNullOrWhiteSpace(AdminPassword)) AdminPassword = arg;
						else if( string.IsNullOrWhiteSpace(FolderName) ) FolderName = arg;
					}
				}
			}.TryGetValue( currentOperation, out Action parse ) ) parse.Invoke();
			else Error = ExitCodeEnum.InvalidArguments;
		}

		/// <summary>
		/// An empty folder is allowed only with both Azure arguments and a connection string. A new
		/// server needs -c with a connection string plus an admin name and password; it needs a
		/// folder without Azure and must have none with Azure. A FolderName that is a filesystem
		/// root, for which GetParent returns null, is rejected.
		/// </summary>
		private bool InvalidArgs()
		{
			// Rules are checked in order, and the first one that matches marks the arguments
			// invalid. The order matters because the zip-name check guards the extension check
			// from a null ZipName. For example, -i C:\b\x.ZIP C:\Flow passes because the extension
			// is compared in lower case.
			foreach (
				Func<bool> vr in new[]
				{
					// no import and export
					new Func<bool>(() => IsImport && IsExport),

					// import/export but no zip file
					new Func<bool>(() => !IsNew && string.IsNullOrWhiteSpace(ZipName) ),

					// output filename but no .zip
					new Func<bool>(() => !IsNew && (!ZipName.ToLower().EndsWith(".zip") && !ZipName.ToLower().EndsWith(".fzip") )),

					// azure (or aws / other blob store) args but only partially 
					new Func<bool>(() => hasAzureArgs &&  ( string.IsNullOrWhiteSpace( AccountName ) || string.IsNullOrWhiteSpace( AccountKey )) ),

					// no folder name for export
					new Func<bool>(() => string.IsNullOrEmpty( FolderName ) && ( ! hasAzureArgs || string.IsNullOrWhiteSpace( ConnectionString ) ) ),

					// connection args but only partially
					new Func<bool>(() => hasConnection && string.IsNullOrWhiteSpace( ConnectionString ) ),

					// new server, but with connection string => need username and password also.
					new Func<bool>(() => IsNew && ( ! hasConnection || string.IsNullOrWhiteSpace( AdminName ) || string.IsNullOrWhiteSpace( AdminPassword )) ),

					// if new server then need a path for the api data
					new Func<bool>(() => IsNew && ! hasAzureArgs && string.IsNullOrWhiteSpace( FolderName )),

					// if new server with azure, no location to save api data
					new Func<bool>(() => IsNew && hasAzureArgs && !string.IsNullOrWhiteSpace(FolderName) ),

					// for existing servers check that there exists an existing location.
					new Func<bool>(() => !string.IsNullOrWhiteSpace(FolderName) && Directory.GetParent( FolderName ) == null)
				}
				)
				if( vr() ) return true;

			return false;
		}
	}
}
