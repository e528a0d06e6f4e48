using Elberix.Connector.Service.Core.Areas.Management.Database.Model;
using Elberix.Connector.Service.Core.DbContext;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Elberix.Connector.Service.Core.Areas.Management.Database.Services;

/// <summary>
/// Works on the target database of a migration. Initialization may disable constraints, so data
/// inserted afterwards is not checked until they are enabled again.
/// </summary>
public interface IMigrationToolkit : System.IDisposable
{
	/// <summary>
	/// Reset the migration toolkit provider to its initial state. Callers can use this method to reuse a single instance of the migration toolkit across multiple migration runs.
	/// </summary>
	void Reset();

	/// <summary>
	/// Tests the connection to the _target_ database. That is, in future versions of Concap, tests the connection to the database from which migration is being carried out. 
	/// </summary>
	/// <returns>True, if the connection test succeeded, False otherwise.</returns>
	Task<bool> TestConnectionAsync();

	/// <summary>
	/// The DbContext that represents target database connection.
	/// </summary>
	ConnectorDbContextBase DbContext { get; }

	/// <summary>
	/// Returns a metadata service tailored for the target database.
	/// </summary>
	/// <returns>Metadata service for the target database.</returns>
	IDatabaseMetadataService GetMetadataService();

	/// <summary>
	/// Returns a database type converter for the target database type. The converter can be used to convert data read from the source database to data that the target database understands. 
	/// </summary>
	IDatabaseTypeConverter GetDbTypeConverter();

	/// <summary>
	/// Initializes the target database to a state ready for data to be imported. For instance, in the case of SQL Server, makes sure the database exists and disables constraints that may hinder inserting data.
	/// </summary>
	/// <returns>A task that finishes after initialization is carried out.</returns>
	Task InitializeDatabaseAsync();

	/// <summary>
	/// Executes any pre-migration script provided by the options. 
	/// </summary>
	/// <returns>A task that finishes after the script has been executed.</returns>
	Task ExecutePreMigrationScriptAsync();

	/// <summary>
	/// Executes any post-migration script provided by the options. 
	/// </summary>
	/// <returns>A task that finishes after the script has been executed.</returns>
	Task ExecutePostMigrationScriptAsync();

	/// <summary>
	/// Instructs the target database's command technology to commit the specified raw data.
	/// </summary>
	/// <param name="rawDataList">A list of lists of data to insert</param>
	/// <returns>A task that finishes after all data has been inserted.</returns>
	Task CommitMigrationRaw(List<List<SqlRawDataItem>> rawDataList);
}
