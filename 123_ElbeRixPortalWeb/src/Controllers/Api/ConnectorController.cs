/*
 * Returns the database flow connectors for the caller's environment, mapped to view models with
 * AutoMapper. PortalSessionActionFilter runs before the action, and the environment comes from the
 * inherited Environment member.
 */
using ElbeRix.Portal.PortletPlugin;
using ElbeRix.Portal.PortletPlugin.Filters;
using ElbeRix.Portal.Services.Connector;
using ElbeRix.Portal.Web.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;

namespace ElbeRix.Portal.Web.Controllers.Api
{
    [PortalSessionActionFilter]
    public class ConnectorController : BaseApiController
    {
        private readonly IConnectorService _connectorService;

        public ConnectorController(IConnectorService connectorService)
        {
            if (connectorService == null)
                throw new ArgumentNullException("connectorService");

            _connectorService = connectorService;
        }

        public IList<ConnectorViewModel> Get()
        {
            var connectorDtos = _connectorService.GetDatabaseFlowConnectors(Environment);
            // ToList runs the mapping once, inside the request, instead of leaving a lazy
            // sequence.
            var connectorViewModels = connectorDtos.Select(AutoMapper.Mapper.Map<ConnectorViewModel>).ToList();
            return connectorViewModels;
        }

    }
}
