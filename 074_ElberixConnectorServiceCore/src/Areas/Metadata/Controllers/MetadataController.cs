/*
 * Exposes the metadata queue through ASP.NET Core MVC by closing the generic
 * QueueEntryControllerBase over the metadata queue service, queue item and message types. It
 * declares no actions of its own, so any endpoint it serves comes from the base class.
 */
using Microsoft.AspNetCore.Mvc;
using Elberix.Connector.ApiConnector.Shared.Metadata.Requests;
using Elberix.Connector.ApiConnector.Shared.Metadata.Responses;
using Elberix.Connector.Service.Core.Areas.Metadata.Services;
using Elberix.Connector.Service.Core.Areas.Partner.Repositories;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Service.Core.Areas.Runtime.Controllers;
using System.Net.Http;
using System.Security.Claims;
using Microsoft.AspNetCore.Authorization;
using Elberix.Connector.Runtime.Services;
using Microsoft.Extensions.Logging;
using Elberix.Connector.ApiConnector.Shared.Metadata;
using Elberix.Connector.Service.Core.Areas.Runtime.Repositories;

namespace Elberix.Connector.Service.Core.Areas.Metadata.Controllers
{
    public class MetadataController : QueueEntryControllerBase<IMetadataQueueService, MetadataRequestQueueItem, MetadataResponseQueueItem, MetadataRequestMessage, MetadataResponseMessage>
    {
        /// <summary>
        /// The constructor only forwards its dependencies to the base. The logger is typed with the
        /// closed base class, not with MetadataController, so log entries fall under the base
        /// type's category name.
        /// </summary>
        public MetadataController(IMetadataQueueService queueService, IPartnerRepository partnerRepository, IRequestContextFactory requestContextFactory, IEnvironmentService environmentService, IKnownTypeRepository knownTypeRepository, ILogger<QueueEntryControllerBase<IMetadataQueueService, MetadataRequestQueueItem, MetadataResponseQueueItem, MetadataRequestMessage, MetadataResponseMessage>> logger) : base(queueService, partnerRepository, requestContextFactory, environmentService, knownTypeRepository, logger)
        {
        }
    }
}
