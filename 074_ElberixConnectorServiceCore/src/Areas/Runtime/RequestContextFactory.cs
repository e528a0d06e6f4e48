/*
 * Creates RequestContext instances for the runtime. Each overload stamps Created with the current
 * UTC time from the environment service. The overloads differ only in which other fields they
 * fill. Fields an overload leaves out keep their defaults: ConnectorId stays default, Environment
 * stays null, and CancellationToken stays CancellationToken.None. The overloads that take no
 * correlation id draw a new one from the environment's GuidService, so the time and id sources can
 * be replaced together.
 */
using System;
using System.Threading;
using Elberix.Connector.Runtime.Services;
using Elberix.Connector.Service.Core.Areas.Partner.Model;

namespace Elberix.Connector.Service.Core.Areas.Runtime;

/// <summary>
/// Implementation of IRequestContextFactory.
/// </summary>
class RequestContextFactory : IRequestContextFactory
{
    /// <summary>
    /// Supplies both the clock and the GUID source, so contexts get the same time and id sources as
    /// the rest of the runtime.
    /// </summary>
    private readonly IEnvironmentService _environmentService;
    /// <summary>
    /// Dependency injected constructor.
    /// </summary>
    /// <param name="environmentService"></param>
    public RequestContextFactory(IEnvironmentService environmentService)
    {
        _environmentService = environmentService;
    }

    /// <summary>
    /// Implements IRequestContextFactory.CreateContext.
    /// </summary>
    /// <param name="connectorId"></param>
    /// <param name="correlationId"></param>
    /// <param name="partner"></param>
    /// <returns></returns>
    public IRequestContext CreateContext(Guid connectorId, Guid correlationId, IPartner partner)
    {
        // The cancellation token is not set here, so it remains CancellationToken.None and nothing
        // can cancel work tied to this context.
        return new RequestContext
        {
            ConnectorId = connectorId,
            CorrelationId = correlationId,
            Partner = partner,
            Created = _environmentService.DateTimeService.UtcNow,
        };
    }

    /// <summary>
    /// Implements IRequestContextFactory.CreateContext.
    /// </summary>
    /// <param name="connectorId"></param>
    /// <param name="environment"></param>
    /// <param name="correlationId"></param>
    /// <param name="partner"></param>
    /// <returns></returns>
    public IRequestContext CreateContext(Guid connectorId, string environment, Guid correlationId, IPartner partner)
    {
        // Same as the overload above, with the Environment string added for identifying the
        // connector's environment.
        return new RequestContext
        {
            ConnectorId = connectorId,
            Environment = environment,
            CorrelationId = correlationId,
            Partner = partner,
            Created = _environmentService.DateTimeService.UtcNow,
        };
    }

    /// <summary>
    /// Implements IRequestContextFactory.CreateContext.
    /// </summary>
    /// <param name="correlationId"></param>
    /// <param name="partner"></param>
    /// <returns></returns>
    public IRequestContext CreateContext(Guid correlationId, IPartner partner)
    {
        // Leaves ConnectorId and Environment unset. This is the form used for partner traffic that
        // is not relayed through a connector.
        return new RequestContext
        {
            CorrelationId = correlationId,
            Partner = partner,
            Created = _environmentService.DateTimeService.UtcNow,
        };
    }

    /// <summary>
    /// Implements IRequestContextFactory.CreateContext.
    /// </summary>
    /// <param name="correlationId"></param>
    /// <param name="partner"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    public IRequestContext CreateContext(Guid correlationId, IPartner partner, CancellationToken cancellationToken)
    {
        // The only caller-supplied-id overload that keeps the token. The poll worker uses it, so
        // queued requests inherit the worker's cancellation.
        return new RequestContext
        {
            CorrelationId = correlationId,
            Partner = partner,
            Created = _environmentService.DateTimeService.UtcNow,
            CancellationToken = cancellationToken
        };
    }

    /// <summary>
    /// Implements IRequestContextFactory.CreateContext.
    /// </summary>
    /// <param name="partner"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    public IRequestContext CreateContext(IPartner partner, CancellationToken cancellationToken)
    {
        // A new correlation id is generated here, so each call yields a distinct id.
        var correlationId = _environmentService.GuidService.NewGuid();
        return new RequestContext
        {
            CorrelationId = correlationId,
            Partner = partner,
            Created = _environmentService.DateTimeService.UtcNow,
            CancellationToken = cancellationToken
        };
    }

    /// <summary>
    /// Implements IRequestContextFactory.CreateInternalAdHocContext.
    /// </summary>
    /// <returns></returns>
    public IRequestContext CreateInternalAdHocContext()
    {
        // Bound to the shared internal partner object with a new correlation id and no
        // cancellation token.
        return new RequestContext
        {
            CorrelationId = _environmentService.GuidService.NewGuid(),
            Partner = Partner.Model.Partner.InternalPartner,
            Created = _environmentService.DateTimeService.UtcNow,
        };
    }

    /// <summary>
    /// Implements IRequestContextFactory.CreateConnectorServiceAdHocContext.
    /// </summary>
    /// <returns></returns>
    public IRequestContext CreateConnectorServiceAdHocContext()
    {
        // Same as the internal context, but bound to the ConnectorServicePartner object instead.
        return new RequestContext
        {
            CorrelationId = _environmentService.GuidService.NewGuid(),
            Partner = Partner.Model.Partner.ConnectorServicePartner,
            Created = _environmentService.DateTimeService.UtcNow,
        };
    }
}
