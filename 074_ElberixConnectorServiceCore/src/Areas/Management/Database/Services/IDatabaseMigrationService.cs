using Elberix.Connector.Service.Core.Areas.Management.Database.Model;
using System.Threading.Tasks;

namespace Elberix.Connector.Service.Core.Areas.Management.Database.Services;

/// <summary>
/// Expected order of calls: TestConnectionAsync, InitializeDatabaseAsync, MigrateDatabaseAsync,
/// then VerifyDatabaseAsync. Call Reset between runs when reusing one instance.
/// </summary>
public interface IDatabaseMigrationService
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
	/// Initializes the target database to a state ready for data to be imported. For instance, in the case of SQL Server, makes sure that the database exists.
	/// </summary>
	/// <returns>A task that resolves after initialization has resolved.</returns>
	Task InitializeDatabaseAsync();

	/// <summary>
	/// Carries out migration.
	/// </summary>
	/// <returns>A task that resolves after migration has finished.</returns>
	Task MigrateDatabaseAsync();

	/// <summary>
	/// Verifies the target database. Carries out a series of checks to make sure that migration has succeeded. In addition, it may alter the state of the target database in order for it to be ready for use as the source database. 
	/// </summary>
	Task<bool> VerifyDatabaseAsync();
}
