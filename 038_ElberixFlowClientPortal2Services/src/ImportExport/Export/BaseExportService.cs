/*
 * Builds an export package for portal content and keeps it in the shared ExportData object. A
 * subclass turns input aggregates into export DTOs through GetMany. The base class then gathers
 * the list-of-values, workflows, connectors and translations those DTOs reference, each into its
 * own section of ExportData. CreateExportData must run before any other method, because they all
 * read or write ExportData. LOVs should be gathered before workflows and connectors, because
 * GetDataFromPortletContainers also scans ExportData.ListOfValues. GetSerializedExportData then
 * turns whatever has been collected into JSON.
 */
using AutoMapper;
using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Dto.Connector;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;
using Elberix.Flow.Client.Portal2.Plugins;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;
using Elberix.Flow.Client.Portal2.Server.Communication.Portal;
using Elberix.Flow.Client.Portal2.Services.Connectors;
using Elberix.Flow.Client.Portal2.Services.Workflows;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Export;

public abstract class BaseExportService<T, TAggregate> : IExportService<T, TAggregate> where T : BaseExportDto, new()
{
    protected readonly IMapper Mapper;
    protected readonly IPluginPackageService PluginPackageService;
    protected readonly IPortalUnitOfWork PortalUnitOfWork;
    protected readonly IWorkflowService WorkflowService;
    protected readonly IConnectorService ConnectorService;
    protected readonly INcJsonConverter NcJsonConverter;
    /// <summary>
    /// Starts out null and is replaced by CreateExportData; each Get* method then fills one
    /// section, so an instance holds the state of one export at a time.
    /// </summary>
    public ExportDto<IQueryable<T>> ExportData = null!;
    
    /// <summary>
    /// Builds the Data section from the inputs; CreateExportData calls it, and the other abstract
    /// methods read the result back through ExportData.Data.
    /// </summary>
    public abstract IQueryable<T> GetMany(IList<TAggregate> items);
    public abstract IList<LovDto> GetAssociatedListOfValues();
    public abstract IList<string> GetAssociatedData(AssociatedDataType associatedDataType);
    public abstract IEnumerable<TranslationExportDto> GetAssociatedTranslations(IEnumerable<int> navigationItemIds);
    
    public BaseExportService(IMapper mapper,
        IPortalUnitOfWork portalUnitOfWork,
        IPluginPackageService pluginPackageService,
        IWorkflowService workflowService,
        IConnectorService connectorService,
        INcJsonConverter ncJsonConverter)
    {
        Mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
        PluginPackageService=   pluginPackageService?? throw new ArgumentNullException(nameof(pluginPackageService));
        PortalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
        WorkflowService = workflowService ?? throw new ArgumentNullException(nameof(workflowService));
        ConnectorService = connectorService ?? throw new ArgumentNullException(nameof(connectorService));
        NcJsonConverter = ncJsonConverter ?? throw new ArgumentNullException(nameof(ncJsonConverter)); ;
    }
    
    /// <summary>
    /// Collects LOV ids from the configuration of every portlet whose plugin reports
    /// list-of-values, loads the matching LOV rows and maps each one to a DTO; a cascading LOV also
    /// brings in its lookup LOV.
    /// </summary>
    protected IList<LovDto> GetListOfValuesFromPortletsContainers(IEnumerable<PortletContainerExportDto> portletContainers)
    {
        var listOfValuesCodes = new List<Guid>();
        foreach (var portletContainer in portletContainers)
        {
            foreach (var portlet in portletContainer.Portlets)
            {
                var plugin = PluginPackageService.GetPluginPackageByCode(portlet.PortletType);
                // Portlets whose plugin has no list-of-values are skipped without deserializing
                // their configuration.
                if (plugin.HasListOfValues())
                {
                    var pluginConfiguration = plugin.DeserializeConfigurationObject(portlet.Configuration);
                    listOfValuesCodes.AddRange(plugin.GetAssociatedListOfValuesCodes(pluginConfiguration));
                }
            }
        }

        // An id referenced by several portlets is kept once, so each LOV is loaded and exported at
        // most once from this list.
        listOfValuesCodes = listOfValuesCodes.Distinct().ToList();

        // Get all LOVs associated with the portlets
        var lovs = PortalUnitOfWork.LovRepository.Get().Where(x => listOfValuesCodes.Contains(x.Id));

        var listOfValueDtos = new List<LovDto>();

        // Convert LOVs to DTOs
        foreach (var lov in lovs)
        {
            var lovDto = Mapper.Map<LovDto>(lov);

            // Check if the LOV is cascading
            if (lovDto.IsCascading)
            {
                // Handle cascading LOV case
                if (lovDto is { IsCascading: true, CascadingLookupLovId: not null })
                {
                    // Get the associated LOV for cascading lookup
                    if (lovDto.CascadingLookupLovId.Value != Guid.Empty)
                    {
                        // When no row is found for the lookup id, only the dependent LOV is
                        // exported.
                        var cascadedLov = PortalUnitOfWork.LovRepository.GetById(lovDto.CascadingLookupLovId.Value);
                        if (cascadedLov != null)
                        {
                            var cascadedLovDto = Mapper.Map<LovDto>(cascadedLov);
                                    
                            // The lookup LOV is added ahead of the LOV that depends on it, so in
                            // the list it comes first.
                            listOfValueDtos.Add(cascadedLovDto);
                        }
                    }
                }
            }

            listOfValueDtos.Add(lovDto);
        }

        // Stored so that GetDataFromPortletContainers can later scan the LOV data source
        // configurations.
        ExportData.ListOfValues = listOfValueDtos;

        return listOfValueDtos;
    }
    
    /// <summary>
    /// Returns unique, non-empty workflow ids or connector names in first-seen order, taken both
    /// from each portlet's plugin configuration and from the exported LOV data sources.
    /// </summary>
    protected IList<string> GetDataFromPortletContainers(IEnumerable<PortletContainerExportDto> portletsContainers, AssociatedDataType associatedDataType)
    {
        var dataList = new List<string>();
        // Null if LOVs were not gathered first; in that case only values from the plugin
        // configurations are returned.
        var lovs = ExportData.ListOfValues;

        foreach (var portletContainer in portletsContainers)
        {
            foreach (var portlet in portletContainer.Portlets)
            {
                var plugin = PluginPackageService.GetPluginPackageByCode(portlet.PortletType);
                var pluginConfiguration = plugin.DeserializeConfigurationObject(portlet.Configuration);

                // Any type other than Workflow is treated as a connector request.
                var dataFromPlugin = associatedDataType == AssociatedDataType.Workflow ?
                    plugin.GetAssociatedWorkflows(pluginConfiguration).ToList():
                    plugin.GetAssociatedConnectors(pluginConfiguration).ToList();

                // The Contains check keeps the list unique; for example, two portlets naming
                // workflow "A" add it once.
                foreach (var d in from d in dataFromPlugin where !dataList.Contains(d) && !string.IsNullOrEmpty(d) select d)
                {
                    dataList.Add(d);
                }

                // The whole LOV list is rescanned for every portlet, and the Contains checks stop
                // repeats.
                if (lovs != null)
                {
                    foreach (var lovDto in lovs)
                    {
                        // Each LOV configuration is read as a standard data source, whatever kind
                        // it is.
                        var configuration = NcJsonConverter.DeserializeObject<StandardDataSourceConfiguration>(lovDto.Configuration);
                        switch (associatedDataType)
                        {
                            case AssociatedDataType.Workflow:
                            {
                                if (configuration.DataSourceType == DatasourceTypeDto.Workflow 
                                    && !dataList.Contains(configuration.Workflow.Id) 
                                    && !string.IsNullOrEmpty(configuration.Workflow.Id))
                                {
                                    dataList.Add(configuration.Workflow.Id);
                                }
                                break;
                            }
                            default:
                            {
                                // Only Database data sources contribute, through the connector
                                // name of their query.
                                if (configuration.DataSourceType == DatasourceTypeDto.Database 
                                    && !dataList.Contains(configuration.Query.ConnectorName) 
                                    && !string.IsNullOrEmpty(configuration.Query.ConnectorName))
                                {
                                    dataList.Add(configuration.Query.ConnectorName);
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        return dataList;
    }
    
    
    /// <summary>
    /// Maps each translation to an export DTO that keeps only its non-empty values; a translation
    /// whose values are all empty is still exported, with an empty list. The result also goes to
    /// ExportData.Translations.
    /// </summary>
    protected IEnumerable<TranslationExportDto> GetTranslationsForSelectedExport(IQueryable<Translation> translations)
    {
        var translationsDto = new List<TranslationExportDto>();

        // Enumerating the query is what runs it against the repository.
        foreach (var translation in translations)
        {
            var translationDto = new TranslationExportDto
            {
                TranslationKey = translation.TranslationKey,
                TranslationValues = new List<TranslationValueExportDto>()
            };

            foreach (var value in translation.TranslationValues.Where(x=> !string.IsNullOrEmpty(x.Value)))
            {
                translationDto.TranslationValues.Add(new TranslationValueExportDto
                {
                    Language = value.Language,
                    Value = value.Value
                });
            }

            translationsDto.Add(translationDto);
        }

        ExportData.Translations = translationsDto;
        
        return translationsDto;
    }

    public async Task<List<WorkflowExportDto>> GetAssociatedWorkflows(Guid sittingKey, string user, string languageCode)
    {
        // Ids come from the subclass's GetAssociatedData, which also draws on
        // ExportData.ListOfValues when LOVs were gathered first.
        var workflowIds = GetAssociatedData(AssociatedDataType.Workflow);

        if (!workflowIds.Any())
        {
            // Returns early without calling the workflow service, so ExportData.Workflows is left
            // as it was.
            return new List<WorkflowExportDto>();
        }
        
        //Get the workflow tree
        var workflowRequest = new SharedPortalWorkflowRequest
        {
            DataSourceWithPagingAndFilteringWorkflow = true,
            DataSourceWorkflows = true,
            MachineWorkflow = true,
            UserWorkflow = true,
            Login = user,
            Menu= false,
            Language = languageCode
        };

        // The request asks for every workflow kind except menu workflows, for the given login and
        // language; ids that match no returned tree item are dropped.
        var treeItems = await WorkflowService.GetWorkflowItemsByParameter(sittingKey, workflowRequest);
        var workflows = treeItems.Where(x=> workflowIds.Contains(x.Id)).Select(x => new WorkflowExportDto
        {
            Id = x.Id,
            Name = x.Name,
            TargetIsUserWorkflow = x.IsUserWorkflow

        }).ToList();
        

        ExportData.Workflows = workflows;
        
        return workflows;
    }

    public async Task<List<ConnectorExportDto>> GetAssociatedConnectors(Guid sittingKey, string user, string languageCode)
    {
        // Connector names come from portlet configurations and from Database LOV queries.
        var connectorsIds = GetAssociatedData(AssociatedDataType.Connector);

        if (!connectorsIds.Any())
        {
            return new List<ConnectorExportDto>();
        }

        // Only database connectors are fetched, and names with no matching connector are left out
        // of the result.
        var connectors = await ConnectorService.GetDatabaseConnectors(sittingKey, user, languageCode);
        
        var connectorsDto =connectors.Where(x=> connectorsIds.Contains(x.Name)).Select(x => new ConnectorExportDto{Name = x.Name}).ToList();;   
     
        ExportData.Connectors = connectorsDto;
        
        return connectorsDto;
    }

    /// <summary>
    /// Serializes every section collected so far, together with the Data section built by
    /// CreateExportData.
    /// </summary>
    public string GetSerializedExportData()
    {
        return NcJsonConverter.SerializeObject(ExportData);
    }
    
    /// <summary>
    /// Discards any earlier ExportData, including gathered sections, and builds the Data section
    /// through the subclass's GetMany.
    /// </summary>
    public void CreateExportData(IList<TAggregate> aggregates)
    {
        ExportData = new ExportDto<IQueryable<T>> { Data = GetMany(aggregates) };
    }
}
