using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Queue.Model;
using Elberix.Connector.Service.Core.Areas.Runtime;
using System.Threading;
using System.Threading.Tasks;

namespace Elberix.Connector.Service.Core.Areas.Queue.Repositories
{
	/// <summary>
	/// Lookup returns null for an unknown queue. Updates take a request context, while adding a
	/// setting does not.
	/// </summary>
	public interface IQueueRuntimeSettingsRepository
	{
		/// <summary>
		/// Get a queue runtime configuration by queue name.
		/// </summary>
		/// <param name="queueName">The name of the queue.</param>
		/// <param name="cancellationToken">A cancellation token.</param>
		/// <returns>The queue runtime configuration or null if no queue with the specified name exists</returns>
		Task<QueueRuntimeSettings> GetRuntimeSettingsByQueueNameAsync(string queueName, CancellationToken cancellationToken);

		/// <summary>
		/// Updates the specified queue runtime configuration in the database.
		/// </summary>
		/// <param name="settings">The queue runtime configuration to update.</param>
		/// <param name="requestContext">The request context.</param>
		/// <param name="cancellationToken">A cancellation token.</param>
		/// <returns>The number of records updated in the database.</returns>
		Task<int> UpdateRuntimeSettingsAsync(QueueRuntimeSettings settings, IRequestContext requestContext, CancellationToken cancellationToken);

		/// <summary>
		/// Add a new queue runtime configuration to the current connector.
		/// </summary>
		/// <param name="settings">The data to add.</param>
		/// <param name="cancellationToken">A cancellation token.</param>
		/// <returns>The number of records added to the database.</returns>
		Task<int> AddRuntimeSettingsAsync(QueueRuntimeSettings settings, CancellationToken cancellationToken);
	}
}
