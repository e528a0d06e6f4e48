/*
 * Serves an OData GET endpoint that lists the authenticated partner's connector configurations.
 * The action reads the partner id from the "Partner" claim and resolves the partner through the
 * partner management queue service. It then builds a request context with a fresh id from the
 * environment's GUID service and asks the basic configuration support service for the partner's
 * configurations. Each configuration is projected to an Id/Name model, and EnableQuery lets OData
 * query options apply to that sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.OData.Query;
using Elberix.Connector.Runtime.Services;
using Elberix.Connector.Service.Core.Areas.Configuration.API.Model;
using Elberix.Connector.Service.Core.Areas.Configuration.DBModel;
using Elberix.Connector.Service.Core.Areas.Configuration.Services;
using Elberix.Connector.Service.Core.Areas.Partner.Services;
using Elberix.Connector.Service.Core.Areas.Runtime;

namespace Elberix.Connector.Service.Core.Areas.Configuration.API.Controllers;

/// <summary>
/// Controller that handles odata requests regarding a partner's configurations.
/// </summary>
[Authorize(AuthenticationSchemes = "PartnerAuthenticationHandler")]
public class ODataController : Microsoft.AspNetCore.OData.Routing.Controllers.ODataController
{
  /// <summary>
  /// The constructor stores these injected services without null checks.
  /// </summary>
  private readonly IBasicConfigurationSupportService basicConfigurationSupportService;
  private readonly IRequestContextFactory requestContextFactory;
  private readonly IPartnerManagementQueueService partnerManagementQueueService;
  private readonly IEnvironmentService environmentService;

  /// <summary>
  ///  Initializes a new instance.
  /// </summary>
  public ODataController(IBasicConfigurationSupportService basicConfigurationSupportService, IRequestContextFactory requestContextFactory, IPartnerManagementQueueService partnerManagementQueueService, IEnvironmentService environmentService)
  {
    this.basicConfigurationSupportService = basicConfigurationSupportService;
    this.requestContextFactory = requestContextFactory;
    this.partnerManagementQueueService = partnerManagementQueueService;
    this.environmentService = environmentService;
  }

  /// <summary>
  ///  API call to get data for the 'ConnectorConfigurationSet' entity.
  /// </summary>
  /// <returns>All configurations for the authenticated partner.</returns>
  [HttpGet("api/configuration/odata/ConnectorConfigurationSet")]
  [EnableQuery]
  public async Task<IEnumerable<ConnectorConfiguration>> Get(CancellationToken cancellationToken)
  {
    // First throws when the principal has no claim of type Partner, and Guid.Parse throws when
    // that claim's value is not a GUID.
    var partnerId = Guid.Parse(this.User.Claims.First(c => c.Type == "Partner").Value);

    var partner = await partnerManagementQueueService.GetPartnerById(partnerId, cancellationToken);

    // Every request gets a new GUID as its context id, and the partner from the lookup above is
    // passed on without a null check.
    var requestContext = requestContextFactory.CreateContext(environmentService.GuidService.NewGuid(), partner);

    var configs = await basicConfigurationSupportService.ListConfigurations(requestContext, cancellationToken);

    // Only Id and Name are exposed. The projection is lazy, so query options such as $filter or
    // $top run over it after the action returns.
    return configs.Select(c => new ConnectorConfiguration
    {
      Id = c.Id,
      Name = c.Name
    });
  }
}
