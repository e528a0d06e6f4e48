using System.Collections.Generic;

namespace Elberix.Connector.Service.Core.Areas.Management.Database.Services;

/// <summary>
/// Names given here must match the entity type names of the DbContext, not the physical table
/// names.
/// </summary>
public interface IDatabaseManagementConfiguration
{
	/// <summary>
	/// Returns a list of names of tables whose statistics should be collected. The names are the same as the entity type names of the DbContext.
	/// </summary>
	/// <returns>A list of table names in the DbContext.</returns>
	IEnumerable<string> TableNamesForStatistics();

	/// <summary>
	/// Returns a list of table names that are present in this connector's db context falls that should be allowed not to be migrated. That is, if the corresponding
	/// table in the source database does not exist, it will be ignored, rather than an exception raised.
	/// </summary>
	/// <returns>A list of optional table names. </returns>
	IEnumerable<string> OptionalTablesWhenMigrating();
}
