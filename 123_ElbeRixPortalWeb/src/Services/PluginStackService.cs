/*
 * Answers four kinds of request, each chosen by the request type of a Get overload. Stored plug-in
 * records are sorted by Code and mapped to view models; the obsolete list is first filtered
 * through the plug-in service. Configurations come from the injected packages rather than the
 * store. Connectors come from the connector service, using the inherited SittingKey and
 * WebSession.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Api;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.Interfaces;
using ElbeRix.Portal.Services;
using ElbeRix.Portal.Services.Connector;
using ElbeRix.Portal.Web.Models;
using ElbeRix.Portal.Web.Requests;

namespace ElbeRix.Portal.Web.Services
{
    /// <summary>
    /// The installed plug-ins, those no longer supported, each plug-in's empty configuration, and the Flow server's database connectors.
    /// </summary>
    public class PluginStackService : BaseService
    {
        private readonly IEntityService<PluginBaseDto> pluginEntityService;
        private readonly IPluginService pluginService;
        private readonly IEnumerable<IPluginPackage> packages;
        private readonly IConnectorService connectorService;

        /// <summary>
        /// Each dependency is required, and a null one throws ArgumentNullException when the
        /// service is built; cacheDataProvider goes to the base unchecked here.
        /// </summary>
        public PluginStackService(IEntityService<PluginBaseDto> pluginEntityService, IPluginService pluginService, IEnumerable<IPluginPackage> packages,
            IConnectorService connectorService, ICacheDataProvider cacheDataProvider) : base(cacheDataProvider)
        {
            this.pluginEntityService = pluginEntityService ?? throw new ArgumentNullException("pluginEntityService");
            this.pluginService = pluginService ?? throw new ArgumentNullException("pluginService");
            this.packages = packages ?? throw new ArgumentNullException("packages");
            this.connectorService = connectorService ?? throw new ArgumentNullException("connectorService");
        }

        public List<PluginBaseViewModel> Get(PluginRequest request)
        {
            return pluginEntityService.Get().OrderBy(x => x.Code).Select(Mapper.Map<PluginBaseViewModel>).ToList();
        }

        public List<PluginBaseViewModel> Get(PluginObsoleteRequest request)
        {
            // IsObsolete is asked once per stored record before sorting, so only the kept records
            // are ordered and mapped.
            return pluginEntityService.Get().Where(x => pluginService.IsObsolete(x.Code)).OrderBy(x => x.Code).Select(Mapper.Map<PluginBaseViewModel>).ToList();
        }

        public Dictionary<string, string> Get(PluginConfigurationsRequest request)
        {
            // Keyed by package Code; ToDictionary throws ArgumentException if two packages share a
            // Code.
            return packages.ToDictionary(x => x.Code, x => x.GetEmptyConfigurationObject());
        }

        public List<ConnectorViewModel> Get(ConnectorRequest request)
        {
            // Guid.Parse throws if SittingKey is null or not a GUID string, so the connector
            // service is never reached in that case.
            return connectorService.GetDatabaseFlowConnectors(Guid.Parse(SittingKey), WebSession).Select(Mapper.Map<ConnectorViewModel>).ToList();
        }
    }
}
