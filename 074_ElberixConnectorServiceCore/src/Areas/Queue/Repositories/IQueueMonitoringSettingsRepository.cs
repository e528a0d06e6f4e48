using Elberix.Connector.Service.Core.Areas.Queue.Model;
using Elberix.Connector.Service.Core.Areas.Runtime;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Elberix.Connector.Service.Core.Areas.Queue.Repositories
{
	/// <summary>
	/// The events let listeners react to changed monitoring settings without polling. Lookup
	/// returns null for an unknown queue.
	/// </summary>
	public interface IQueueMonitoringSettingsRepository
	{
		/// <summary>
		/// Get a queue monitoring configuration by queue name.
		/// </summary>
		/// <param name="queueName">The name of the queue.</param>
		/// <param name="cancellationToken">A cancellation token.</param>
		/// <returns>The queue monitoring configuration or null if no queue with the specified name exists</returns>
		Task<QueueMonitoringSettings> GetMonitoringSettingsByQueueNameAsync(string queueName, CancellationToken cancellationToken);

		/// <summary>
		/// Updates the specified queue monitoring configuration in the database.
		/// </summary>
		/// <param name="settings">The queue monitoring configuration to update.</param>
		/// <param name="cancellationToken">A cancellation token.</param>
		/// <returns>The number of records updated in the database.</returns>
		Task<int> UpdateMonitoringSettingsAsync(QueueMonitoringSettings settings, CancellationToken cancellationToken);

		/// <summary>
		/// Add a new queue monitoring configuration to the current connector.
		/// </summary>
		/// <param name="settings">The data to add.</param>
		/// <param name="cancellationToken">A cancellation token.</param>
		/// <returns>The number of records added to the database.</returns>
		Task<int> AddMonitoringSettingsAsync(QueueMonitoringSettings settings, CancellationToken cancellationToken);

		/// <summary>
		/// Event raised when a queue monitoring is added to the database.
		/// </summary>
		event EventHandler<QueueMonitoringSettings> QueueMonitoringAdded;

		/// <summary>
		/// Event raised when a queue monitoring is updated in the database.
		/// </summary>
		event EventHandler<QueueMonitoringSettings> QueueMonitoringUpdated;
	}
}
