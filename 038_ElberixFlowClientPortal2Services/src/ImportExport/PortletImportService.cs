/*
 * Creates a portlet under a container from its export DTO. The plugin package named by PortletType
 * deserializes the exported configuration and rewrites its workflow, connector and list-of-value
 * references through the import mappings. The plugin then serializes the configuration back onto
 * the new portlet. The portlet also gets a generated unique identifier, is stored, and has its id
 * mapping and translations recorded.
 */
using System;
using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Mappers;
using Elberix.Flow.Client.Portal2.Services.Translations;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport
{
    public class PortletImportService : IImportService<PortletExportDto, Portlet>
    {
        private readonly IListOfValueMapper listOfValueMapper;
        private readonly ITranslationService<Portlet> translationService;
        private readonly IDatasourceImportMapper datasourceImportMapper;
        private readonly IImportMapper importMapper;
        private readonly IPluginPackageService pluginPackageService;
        private readonly IUniqueIdentifierProvider uniqueIdentifierProvider;
        private readonly IPortalUnitOfWork portalUnitOfWork;

        public PortletImportService(IPortalUnitOfWork portalUnitOfWork, IUniqueIdentifierProvider uniqueIdentifierProvider, IPluginPackageService pluginPackageService, IDatasourceImportMapper datasourceImportMapper, IListOfValueMapper listOfValueMapper, ITranslationService<Portlet> translationService, IImportMapper importMapper, PortletUniqueIdentifierService portletUniqueIdentifierService)
        {
            this.listOfValueMapper = listOfValueMapper ?? throw new ArgumentNullException(nameof(listOfValueMapper));
            this.translationService = translationService ?? throw new ArgumentNullException(nameof(translationService));
            this.datasourceImportMapper = datasourceImportMapper ?? throw new ArgumentNullException(nameof(datasourceImportMapper));
            this.importMapper = importMapper ?? throw new ArgumentNullException(nameof(importMapper));
            this.pluginPackageService = pluginPackageService ?? throw new ArgumentNullException(nameof(pluginPackageService));
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));

            this.uniqueIdentifierProvider = uniqueIdentifierProvider ?? throw new ArgumentNullException(nameof(uniqueIdentifierProvider));
            // Configures the injected identifier provider with the portlet identifier service
            // once, before any Add call asks it for an identifier.
            this.uniqueIdentifierProvider.SetUniqueIdentifierProvider(portletUniqueIdentifierService);
        }

        public Portlet Add(PortletExportDto portletExportDto, int? parentId = null, int orderId = 0)
        {
            // A portlet needs a container id; without one nothing is created and null is returned.
            if (!parentId.HasValue)
            {
                return null;
            }

            var portlet = new Portlet
                              {
                                  OrderId = orderId,
                                  Size = portletExportDto.Size,
                                  Title = portletExportDto.Title,
                                  HeaderColor = portletExportDto.HeaderColor,
                                  HeaderTextColor = portletExportDto.HeaderTextColor,
                                  PortletType = portletExportDto.PortletType,
                                  UniqueIdentifier = uniqueIdentifierProvider.CreateUniqueIdentifier(portletExportDto.Title, string.Empty),
                                  PortletContainerId = parentId.Value,
                                  PortletState = portletExportDto.PortletState
                              };

            // The plugin found by the PortletType code is used directly on the next line, so a
            // plugin for the exported type has to be available.
            var plugin = pluginPackageService.GetPluginPackageByCode(portletExportDto.PortletType);
            var config = plugin.DeserializeConfigurationObject(portletExportDto.Configuration);

            // The mappings are read as they stand at this point, so workflows, connectors and
            // lists of values must be mapped before portlets are imported.
            plugin.SetAssociatedWorkflows(config, datasourceImportMapper.WorkflowMapping);
            plugin.SetAssociatedConnectors(config, datasourceImportMapper.ConnectorMapping);
            plugin.SetAssociatedListOfValues(config, listOfValueMapper.ListOfValueMapping);
            // The stored configuration is the rewritten one, so the exported configuration string
            // is not kept as-is.
            portlet.Configuration = plugin.SerializeConfigurationObject(config);

            portalUnitOfWork.PortletRepository.Add(portlet);

            importMapper.AddPortletIdMapper(portlet.Id, portletExportDto.Id);

            translationService.Add(portlet);

            return portlet;
        }
    }
}
