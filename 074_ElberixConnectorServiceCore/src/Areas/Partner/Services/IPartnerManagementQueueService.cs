/*
 * Specialises the generic queue service for partner operation requests and responses. Besides
 * enqueuing a PartnerOperationRequest and waiting for its response message, it offers async calls
 * to list partners, update one and fetch one by id.
 */
using Elberix.Connector.Service.Core.Areas.Queue.Services;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Partner.Services.Requests;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Elberix.Connector.Service.Core.Areas.Partner.Services;

public interface IPartnerManagementQueueService : IQueueService<PartnerOperationRequestQueueItem, PartnerOperationResponseQueueItem, PartnerOperationRequestMessage, PartnerOperationResponseMessage>
{
	Task<PartnerOperationResponseMessage> EnqueueAndWaitForResponse(PartnerOperationRequest request, CancellationToken cancellationToken);

	Task<IPartner[]> ListPartners(CancellationToken cancellationToken);

	Task<IPartner> UpdatePartner(IPartner partner, CancellationToken cancellationToken);

	Task<IPartner> GetPartnerById(Guid partnerId, CancellationToken cancellationToken);
}
