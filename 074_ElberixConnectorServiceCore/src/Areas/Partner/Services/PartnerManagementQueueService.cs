/*
 * Gives callers an awaitable request-and-response API over a partner-operation queue.
 * EnqueueAndWaitForResponse wraps a request in a queue item and awaits the base class's
 * AddSynchronousRequestAndWaitForResponse. ListPartners, UpdatePartner and GetPartnerById each
 * call it, raise on failure through EnsureSuccess, and then cast the reply to the response type
 * they expect. The injected environment service supplies the timestamp and the new ids. Every
 * request is sent under the internal partner identity.
 */
using Elberix.Connector.Runtime.Services;
using Elberix.Connector.Service.Core.Areas.Partner.Exceptions;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Partner.Services.Requests;
using Elberix.Connector.Service.Core.Areas.Partner.Services.Responses;
using Elberix.Connector.Service.Core.Areas.Queue.Model;
using Elberix.Connector.Service.Core.Areas.Queue.Repositories;
using Elberix.Connector.Service.Core.Areas.Queue.Services;
using Elberix.Connector.Service.Core.Areas.Runtime;
using RequestContext = Elberix.Connector.Service.Core.Areas.Runtime.RequestContext;
using Elberix.EventAggregator;

#pragma warning disable CS1591

namespace Elberix.Connector.Service.Core.Areas.Partner.Services;

/// <summary>
/// Only environmentService is kept for this class's own use; the logger, event aggregator and both
/// repositories go straight to the queue base.
/// </summary>
public class PartnerManagementQueueService(
    IEnvironmentService environmentService,
    ILogger<PartnerManagementQueueService> logger,
    IEventAggregator eventAggregator,
    IQueueRuntimeSettingsRepository runtimeSettingsRepository,
    IKnownTypeRepository knownTypeRepository)
    : QueueServiceBase<PartnerOperationRequestQueueItem, PartnerOperationResponseQueueItem, PartnerOperationRequestMessage, PartnerOperationResponseMessage>(logger,
            eventAggregator, runtimeSettingsRepository, knownTypeRepository),
        IPartnerManagementQueueService
{
    public override string Name => "Partner Management Queue Service";

    public async Task<PartnerOperationResponseMessage> EnqueueAndWaitForResponse(PartnerOperationRequest request, CancellationToken cancellationToken)
    {
        // One id is generated and written to both the request context and the message, so both
        // halves of the queued item carry the same correlation id.
        var correlationId = environmentService.GuidService.NewGuid();

        var responseQueueItem = await AddSynchronousRequestAndWaitForResponse(new PartnerOperationRequestQueueItem
        {
            RequestContext = new RequestContext
            {
                Created = environmentService.DateTimeService.UtcNow,
                Partner = Model.Partner.InternalPartner,
                CorrelationId = correlationId
            },
            Message = new PartnerOperationRequestMessage
            {
                Request = request,
                CorrelationId = correlationId
            }
        }, cancellationToken);

        return responseQueueItem.Message;
    }

    public async Task<IPartner[]> ListPartners(CancellationToken cancellationToken)
    {
        var message = await EnqueueAndWaitForResponse(new ListPartnersRequest(), cancellationToken);
        // This check runs before the type test, so a failed operation surfaces as
        // PartnerOperationFailedException with its own error text rather than as the generic
        // unexpected-response error.
        message.EnsureSuccess();

        // A null Response also fails this pattern, so it throws GenericPartnerException just as a
        // reply of the wrong type does.
        if (message.Response is not ListPartnersResponse response)
            throw new GenericPartnerException("Unexpected response from internal service");

        return response.Partners;
    }

    public async Task<IPartner> UpdatePartner(IPartner partner, CancellationToken cancellationToken)
    {
        var message = await EnqueueAndWaitForResponse(new InternalUpdatePartnerRequest() { Partner = partner }, cancellationToken);
        message.EnsureSuccess();

        if (message.Response is not InternalUpdatePartnerResponse response)
            throw new GenericPartnerException("Unexpected response from internal service");

        return response.Partner;
    }

    public async Task<IPartner> GetPartnerById(Guid partnerId, CancellationToken cancellationToken)
    {
        var message = await EnqueueAndWaitForResponse(new InternalGetPartnerByIdRequest() { PartnerId = partnerId }, cancellationToken);
        message.EnsureSuccess();

        if (message.Response is not InternalByIdResponse response)
            throw new GenericPartnerException("Unexpected response from internal service");

        return response.Partner;
    }
}
