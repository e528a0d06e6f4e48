using System.Threading;
using System.Threading.Tasks;

namespace Elberix.Connector.Service.Core.Areas.Management.Database.Services;

/// <summary>
/// Check SupportsVacuuming before calling VacuumDatabaseAsync.
/// </summary>
public interface IDatabaseVacuumService
{
	/// <summary>
	/// Indicates whether this database service supports database vacuuming.
	/// </summary>
	bool SupportsVacuuming { get; }
	
	/// <summary>
	/// Carries out database vacuuming.
	/// </summary>
	Task VacuumDatabaseAsync(CancellationToken cancellationToken);
}
