/*
 * Creates the export service for a requested export type and hands each one the same injected
 * dependencies. Every call builds a new instance, so the exportData state of one export never ends
 * up in another call's service.
 */
using AutoMapper;
using Elberix.Flow.Client.Portal2.DAL.Enums;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;
using Elberix.Flow.Client.Portal2.Services.Connectors;
using Elberix.Flow.Client.Portal2.Services.Workflows;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport
{
    public class ExportServiceFactory : IExportServiceFactory
    {
        /// <summary>
        /// These are held only to pass on to each new service, and the factory itself does not call
        /// them.
        /// </summary>
        private readonly IMapper mapper;
        private readonly IPluginPackageService pluginPackageService;
        private readonly IPortalUnitOfWork portalUnitOfWork;
        private readonly IWorkflowService workflowService;
        private readonly IConnectorService connectorService;
        private readonly INcJsonConverter ncJsonConverter;

        public ExportServiceFactory(
            IMapper mapper,
            IPortalUnitOfWork portalUnitOfWork,
            IPluginPackageService pluginPackageService,
            IWorkflowService workflowService,
            IConnectorService connectorService,
            INcJsonConverter ncJsonConverter)
        {
            // A missing dependency fails here, when the factory is built, rather than later when a
            // service is created.
            this.mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
            this.pluginPackageService = pluginPackageService ?? throw new ArgumentNullException(nameof(pluginPackageService));
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
            this.workflowService = workflowService ?? throw new ArgumentNullException(nameof(workflowService));
            this.connectorService = connectorService ?? throw new ArgumentNullException(nameof(connectorService));
            this.ncJsonConverter = ncJsonConverter ?? throw new ArgumentNullException(nameof(ncJsonConverter));
        }

        private NavigationItemExportService CreateNavigationItemExportService()
        {
            return new NavigationItemExportService(mapper, portalUnitOfWork, pluginPackageService, workflowService, connectorService, ncJsonConverter);
        }

        private PortletExportService CreatePortletExportService()
        {
            return new PortletExportService(mapper, portalUnitOfWork, pluginPackageService, workflowService, connectorService, ncJsonConverter);
        }

        private ContainerExportService CreateContainerExportService()
        {
            return new ContainerExportService(mapper, portalUnitOfWork, pluginPackageService, workflowService, connectorService, ncJsonConverter);
        }

        /// <summary>
        /// Callers get the shared interface back, so they use the same call sequence whatever type
        /// was chosen.
        /// </summary>
        public IExportService<BaseExportDto, BaseExportInput> CreateExportServiceBasedOnType(string exportType)
        {
            // Enum.TryParse is case-sensitive here and also accepts numeric strings. Null, empty
            // or unknown text falls back to NavigationItem, so a misspelled type exports navigation
            // items instead of failing.
            var sortedColumns = Enum.TryParse(exportType, out ExportType result) ? result : ExportType.NavigationItem;
            // Only Portlet and Container get their own services. NavigationItem, and any other
            // parsed value such as a numeric string outside the defined names, gets the navigation
            // item service.
            return sortedColumns switch
            {
                ExportType.Portlet => CreatePortletExportService(),
                ExportType.Container => CreateContainerExportService(),
                _ => CreateNavigationItemExportService()
            };
        }
    }
}
