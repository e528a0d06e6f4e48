using Elberix.Connector.Service.Core.Areas.HttpCommunicationLog.DBModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Elberix.Connector.Service.Core.Areas.HttpCommunicationLog.Repositories;

/// <summary>
/// Log entries are stored against their configuration id. GetByIdAsync returns null when the id is
/// unknown, and the delete methods return affected row counts.
/// </summary>
public interface ILogEntryRepository
{
	/// <summary>
	/// Gets a log entry by its ID.
	/// </summary>
	/// <param name="id">The ID of the log entry to get.</param>
	/// <param name="cancellationToken">A cancellation token.</param>
	/// <returns>The log entry with the specified ID, if found; otherwise, <c>null</c>.</returns>
	Task<LogEntryBase> GetByIdAsync(Guid id, CancellationToken cancellationToken);

	/// <summary>
	/// Lists the log entries for a given configuration.
	/// </summary>
	/// <param name="configurationId">The ID of the configuration to get log entries for.</param>
	/// <param name="cancellationToken">A cancellation token.</param>
	/// <returns>A queryable of all log entries for the specified configuration.</returns>
	Task<IQueryable<LogEntryBase>> ListAsync(Guid configurationId, CancellationToken cancellationToken);

	/// <summary>
	/// Adds a log entry to the repository.
	/// </summary>
	/// <param name="logEntry">The log entry to add.</param>
	/// <param name="cancellationToken">A cancellation token.</param>
	/// <returns>The number of entries added.</returns>
	Task<int> AddAsync(LogEntryBase logEntry, CancellationToken cancellationToken);

	/// <summary>
	/// Deletes a log entry from the repository.
	/// </summary>
	/// <param name="logEntry">The log entry to delete.</param>
	/// <param name="cancellationToken">A cancellation token.</param>
	/// <returns>The number of entries deleted.</returns>
	Task<int> DeleteAsync(LogEntryBase logEntry, CancellationToken cancellationToken);

	/// <summary>
	/// Deletes a collection of log entries from the repository.
	/// </summary>
	/// <param name="logEntry">The entries to delete.</param>
	/// <param name="cancellationToken">A cancellation token.</param>
	/// <returns>The number of entries deleted.</returns>
	Task<int> DeleteAsync(IEnumerable<LogEntryBase> logEntry, CancellationToken cancellationToken);
}
