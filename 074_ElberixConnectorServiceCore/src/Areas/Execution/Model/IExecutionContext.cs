/*
 * Holds the per-execution state for one configuration type: configuration, correlation id, logger,
 * partner and cancellation token, all settable. It is itself IDisposable and carries a list of
 * further disposable resources.
 */
using System;
using Elberix.Connector.Shared.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Threading;

namespace Elberix.Connector.Service.Core.Areas.Execution.Model;

public interface IExecutionContext<T> : IDisposable where T : ConnectorConfigurationBase
{
	T Configuration { get; set; }
	Guid CorrelationId { get; set; }
	ILogger Logger { get; set; }
	IPartner Partner { get; set; }
	List<IDisposable> DisposableResources { get; set; }
	string AggregateExceptionMessages(Exception ex);
	CancellationToken CancellationToken { get; set; }
}
