using Elberix.Connector.Service.Core.Areas.Management.Database.Model;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Elberix.Connector.Service.Core.Areas.Management.Database.Services;

/// <summary>
/// Which tables are covered comes from TableNamesForStatistics in the management configuration.
/// </summary>
public interface IDatabaseStatisticsService
{
	/// <summary>
	/// Returns statistics for database tables. Which tables are considered is configured with the IDatabaseManagementService instance that constructes the statistics service.
	/// </summary>
	/// <param name="cancellationToken">A cancellation token.</param>
	/// <returns>A list of table statistics.</returns>
	Task<List<DatabaseStatistic>> GetDatabaseStatisticsAsync(CancellationToken cancellationToken);

	/// <summary>
	///  Provides total database size information in bytes (used and allocated). Calculation logic differs between database systems (Only tested for SQL Server).
	/// </summary>
	/// <param name="cancellationToken">A cancellation token.</param>
	/// <returns>Total database size.</returns>
	Task<DatabaseSizeInfo> GetDatabaseSizeInfoAsync(CancellationToken cancellationToken);
}
