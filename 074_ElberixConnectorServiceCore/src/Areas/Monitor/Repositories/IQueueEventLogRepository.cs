using Elberix.Connector.Service.Core.Areas.Monitor.DBModel;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Elberix.Connector.Service.Core.Areas.Monitor.Repositories;

/// <summary>
/// Interface that covers retrieving the logged data about queue events.
/// </summary>
internal interface IQueueEventLogRepository
{
	/// <summary>
	/// Returns the names of the queues for which there is available logging of length events.
	/// </summary>
	/// <param name="cancellationToken">A cancellation token</param>
	/// <returns>A list of queue names</returns>
	Task<List<string>> GetQueueNames(CancellationToken cancellationToken);

	/// <summary>
	/// A null startDate or endDate leaves that side of the time range open.
	/// </summary>
	Task<List<QueueLengthChangedEvent>> GetEventsForQueue(string queueName, DateTime? startDate, DateTime? endDate, CancellationToken cancellationToken);
}
