/*
 * Exposes every queue service through one getter-only list.
 */
using Elberix.Connector.Service.Core.Areas.Queue.Services;
using System.Collections.Generic;

namespace Elberix.Connector.Service.Core.Areas.Management;

public interface IQueueServiceManager
{
	List<IQueueService> QueueServices { get;}
}
