/*
 * Chooses an export service from an export type string and builds a new one on every call, passing
 * in the six dependencies the factory holds. Because each export service keeps per-export state in
 * ExportData, separate instances keep concurrent or repeated exports from sharing sections.
 */
using AutoMapper;
using Elberix.Flow.Client.Portal2.DAL.Enums;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;
using Elberix.Flow.Client.Portal2.Plugins;
using Elberix.Flow.Client.Portal2.Services.Connectors;
using Elberix.Flow.Client.Portal2.Services.Workflows;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Export;

public class ExportServiceFactory : IExportServiceFactory
{
    /// <summary>
    /// These dependencies are kept only to pass into each export service the factory creates.
    /// </summary>
    private readonly IMapper _mapper;
    private readonly IPluginPackageService _pluginPackageService;
    private readonly IPortalUnitOfWork _portalUnitOfWork;
    private readonly IWorkflowService _workflowService;
    private readonly IConnectorService _connectorService;
    private readonly INcJsonConverter _ncJsonConverter;

    /// <summary>
    /// A null dependency throws ArgumentNullException here, when the factory is built, rather than
    /// later when a service is requested.
    /// </summary>
    public ExportServiceFactory(IMapper mapper, 
        IPortalUnitOfWork portalUnitOfWork,
        IPluginPackageService pluginPackageService,
        IWorkflowService workflowService,
        IConnectorService connectorService,
        INcJsonConverter ncJsonConverter)
    {
        _mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
        _pluginPackageService=   pluginPackageService?? throw new ArgumentNullException(nameof(pluginPackageService));
        _portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
        _workflowService = workflowService ?? throw new ArgumentNullException(nameof(workflowService));
        _connectorService =  connectorService?? throw new ArgumentNullException(nameof(connectorService));
        _ncJsonConverter = ncJsonConverter ?? throw new ArgumentNullException(nameof(ncJsonConverter));
    }
    
    /// <summary>
    /// Each Create method returns a new instance, never a cached one.
    /// </summary>
    private NavigationItemExportService CreateNavigationItemExportService()
    {
        return new NavigationItemExportService(_mapper, _portalUnitOfWork, _pluginPackageService, _workflowService,_connectorService, _ncJsonConverter);
    }

    private PortletExportService CreatePortletExportService()
    {
        return new PortletExportService(_mapper, _portalUnitOfWork, _pluginPackageService, _workflowService,_connectorService, _ncJsonConverter);
    }

    private ContainerExportService CreateContainerExportService()
    {
        return new ContainerExportService(_mapper, _portalUnitOfWork, _pluginPackageService, _workflowService,_connectorService, _ncJsonConverter);
    }
    
    /// <summary>
    /// Example: "Container" parses to ExportType.Container and yields a ContainerExportService.
    /// This TryParse overload is case-sensitive, so "container" does not parse and takes the
    /// default(ExportType) path.
    /// </summary>
    public IExportService<BaseExportDto, BaseExportInput> CreateExportServiceBasedOnType(string exportType)
    {
        // An unknown or unparsable string falls back to default(ExportType). Anything other than
        // Portlet or Container gets the navigation item exporter, so bad input never throws here.
        var eExportType = Enum.TryParse(exportType, out ExportType type) ? type : default;
        // Portlet and Container are matched explicitly. Every other value, including the default,
        // falls through to the navigation item exporter.
        return eExportType switch
        {
            ExportType.Portlet => CreatePortletExportService(),
            ExportType.Container => CreateContainerExportService(),
            _ => CreateNavigationItemExportService(),
        };
    }
}
