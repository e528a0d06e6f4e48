/*
 * Builds request contexts from whichever of connector id, environment, correlation id, partner and
 * cancellation token a caller has; any fields not passed are left to the implementation. Two
 * parameterless ad hoc variants exist, one internal and one for the connector service.
 */
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using System;
using System.Threading;

namespace Elberix.Connector.Service.Core.Areas.Runtime;

public interface IRequestContextFactory
{
	IRequestContext CreateContext(Guid connectorId, Guid correlationId, IPartner partner);
	IRequestContext CreateContext(Guid connectorId, string environment, Guid correlationId, IPartner partner);

	IRequestContext CreateContext(Guid correlationId, IPartner partner);
	IRequestContext CreateContext(Guid correlationId, IPartner partner, CancellationToken cancellationToken);
	IRequestContext CreateContext(IPartner partner, CancellationToken cancellationToken);


	IRequestContext CreateInternalAdHocContext();
	IRequestContext CreateConnectorServiceAdHocContext();
}
