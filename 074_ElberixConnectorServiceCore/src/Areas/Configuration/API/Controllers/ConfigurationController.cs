using Microsoft.Extensions.Logging;
using Elberix.Connector.Runtime.Services;
using Elberix.Connector.Service.Core.Areas.Configuration.Services;
using Elberix.Connector.Service.Core.Areas.Partner.Repositories;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Service.Core.Areas.Runtime.Controllers;
using Elberix.Connector.Shared.Configuration;

namespace Elberix.Connector.Service.Core.Areas.Configuration.API.Controllers;

/// <summary>
///  Handles configuration requests.
/// </summary>
public class ConfigurationController : QueueEntryControllerBase<
  IConfigurationQueueService,
  ConfigurationRequestQueueItem,
  ConfigurationResponseQueueItem,
  ConfigurationSynchronizationRequestMessage,
  ConfigurationSynchronizationResponseMessage
>
{
  /// <summary>
  ///  Initializes a new instance.
  /// </summary>
  public ConfigurationController(IConfigurationQueueService queueService, IPartnerRepository partnerRepository,
    IRequestContextFactory requestContextFactory, IEnvironmentService environmentService,
    IKnownTypeRepository knownTypeRepository,
    ILogger<QueueEntryControllerBase<IConfigurationQueueService, ConfigurationRequestQueueItem,
      ConfigurationResponseQueueItem, ConfigurationSynchronizationRequestMessage,
      ConfigurationSynchronizationResponseMessage>> logger) : base(queueService, partnerRepository, requestContextFactory,
    environmentService, knownTypeRepository, logger)
  {
  }
}
