/*
 * Offers the same partner operations as the queue service, built on the monitoring decorator base,
 * which receives the wrapped service and the monitoring settings. Its EnqueueAndWaitForResponse
 * builds the queue item and awaits the base class's AddSynchronousRequestAndWaitForResponse. The
 * three partner calls reuse it, raise on failure through EnsureSuccess, and cast the reply to the
 * expected response type. Ids and timestamps come from the injected environment service.
 */
using Elberix.Connector.Runtime.Services;
using Elberix.Connector.Service.Core.Areas.Queue.Repositories;
using Elberix.Connector.Service.Core.Areas.Queue.Services;
using Elberix.Connector.Service.Core.Areas.Runtime;
using RequestContext = Elberix.Connector.Service.Core.Areas.Runtime.RequestContext;
using Elberix.Connector.Service.Core.Areas.Partner.Exceptions;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Partner.Services.Requests;
using Elberix.Connector.Service.Core.Areas.Partner.Services.Responses;
using Elberix.Connector.Service.Core.Areas.Queue.Model;

#pragma warning disable CS1591

namespace Elberix.Connector.Service.Core.Areas.Partner.Services;

public class PartnerManagementQueueServiceMonitoringDecorator : QueueServiceMonitoringDecoratorBase<PartnerOperationRequestQueueItem, PartnerOperationResponseQueueItem,
    PartnerOperationRequestMessage,
    PartnerOperationResponseMessage>, IPartnerManagementQueueService
{
    private readonly IEnvironmentService environmentService;
    private readonly IPartnerManagementQueueService actualPartnerManagementQueueService;

    /// <summary>
    /// actualService is handed to the base constructor and is also stored in a field of this class.
    /// </summary>
    public PartnerManagementQueueServiceMonitoringDecorator(
        IEnvironmentService environmentService,
        IPartnerManagementQueueService actualService,
        IQueueMonitoringSettingsRepository monitoringSettingsRepository,
        ILogger<PartnerManagementQueueServiceMonitoringDecorator> logger) : base(actualService, monitoringSettingsRepository, logger)
    {
        actualPartnerManagementQueueService = actualService;
        this.environmentService = environmentService;
    }

    public async Task<PartnerOperationResponseMessage> EnqueueAndWaitForResponse(PartnerOperationRequest request,
        CancellationToken cancellationToken)
    {
        // The context and the message share this id so both carry the same value; the
        // synchronization id below is drawn separately, giving each item two distinct GUIDs.
        var correlationId = environmentService.GuidService.NewGuid();

        var responseQueueItem = await AddSynchronousRequestAndWaitForResponse(new PartnerOperationRequestQueueItem
        {
            RequestContext = new RequestContext
            {
                Created = environmentService.DateTimeService.UtcNow,
                Partner = Model.Partner.InternalPartner,
                CorrelationId = correlationId
            },
            SynchronizationId = environmentService.GuidService.NewGuid(),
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
        // Failure is reported before the type check, so the caller sees the operation's own error
        // through PartnerOperationFailedException.
        message.EnsureSuccess();
        
        // Null and mismatched responses both fail this test and end in GenericPartnerException.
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
        // The id travels in the PartnerId property inherited from PartnerOperationRequest, because
        // the request type adds no members of its own.
        var message = await EnqueueAndWaitForResponse(new InternalGetPartnerByIdRequest() { PartnerId = partnerId }, cancellationToken);
        message.EnsureSuccess();
        
        if (message.Response is not InternalByIdResponse response)
            throw new GenericPartnerException("Unexpected response from internal service"); 
        
        return response.Partner;
    }
}
