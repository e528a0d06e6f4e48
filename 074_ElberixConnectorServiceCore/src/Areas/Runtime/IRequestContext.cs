/*
 * Carries per-request data: correlation and connector ids, partner, environment, creation time and
 * cancellation token, all settable.
 */
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using System;
using System.Threading;

namespace Elberix.Connector.Service.Core.Areas.Runtime;

public interface IRequestContext
{
	Guid CorrelationId { get;  set; }
	
	IPartner Partner { get;  set; }
	
	Guid ConnectorId { get;  set; }
	
	string Environment { get; set; }

	DateTime Created { get; set; }
	
	CancellationToken CancellationToken { get; set; }
}
