/*
 * Builds an export package for a selection of portal items. A derived class turns the chosen
 * aggregates into export DTOs through GetMany, and this base class then gathers what those items
 * depend on. CreateExportData must run first, because every other member reads or fills the shared
 * exportData object. Lists of values are found by asking each portlet's plugin for the codes in
 * its configuration. Workflows and connectors are found the same way, and also from the
 * configurations of the lists of values already stored, so GetAssociatedListOfValues should run
 * before GetAssociatedData. Each gathering step stores its result on exportData, and
 * GetSerializedExportData turns the whole object into JSON.
 */
using AutoMapper;
using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Dto.Connector;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;
using Elberix.Flow.Client.Portal2.Server.Communication.Portal;
using Elberix.Flow.Client.Portal2.Services.Connectors;
using Elberix.Flow.Client.Portal2.Services.Workflows;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport
{
    /// <summary>
    /// T is the exported item DTO and needs a parameterless constructor; TAggregate is the input
    /// that selects what to export. One instance carries the state of one export at a time.
    /// </summary>
    public abstract class BaseExportService<T, TAggregate> : IExportService<T, TAggregate> 
        where T : BaseExportDto, new()
    {
        protected readonly IMapper mapper;
        protected readonly IPluginPackageService pluginPackageService;
        protected readonly IPortalUnitOfWork portalUnitOfWork;
        protected readonly IWorkflowService workflowService;
        protected readonly IConnectorService connectorService;
        protected readonly INcJsonConverter ncJsonConverter;
        /// <summary>
        /// Null until CreateExportData runs. The Get methods below write ListOfValues,
        /// Translations, Workflows and Connectors into it, and it is public, so callers can read or
        /// replace it.
        /// </summary>
        public ExportDto<IQueryable<T>> exportData;
        
        public BaseExportService(IMapper mapper, IPortalUnitOfWork portalUnitOfWork, IPluginPackageService pluginPackageService, IWorkflowService workflowService, IConnectorService connectorService, INcJsonConverter ncJsonConverter)
        {
            this.mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
            this.pluginPackageService = pluginPackageService ?? throw new ArgumentNullException(nameof(pluginPackageService));
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
            this.workflowService = workflowService ?? throw new ArgumentNullException(nameof(workflowService));
            this.connectorService = connectorService ?? throw new ArgumentNullException(nameof(connectorService));
            this.ncJsonConverter = ncJsonConverter ?? throw new ArgumentNullException(nameof(ncJsonConverter));
        }

        /// <summary>
        /// Collects the lists of values referenced by the portlets' plugin configurations, loads
        /// them, and stores the result on exportData.ListOfValues. Only plugins whose
        /// HasListOfValues returns true have their configuration deserialized here.
        /// </summary>
        protected IList<LovDto> GetListOfValuesFromPortletsContainers(IEnumerable<PortletContainerExportDto> portletContainers)
        {
            List<Guid> listOfValuesCodes = new List<Guid>();
            foreach (PortletContainerExportDto container in portletContainers)
            {
                foreach (PortletExportDto portlet in container.Portlets)
                {
                    IPluginPackage plugin = pluginPackageService.GetPluginPackageByCode(portlet.PortletType);
                    if (plugin.HasListOfValues())
                    {
                        IPluginConfiguration parsedConfiguration = plugin.DeserializeConfigurationObject(portlet.Configuration);

                        listOfValuesCodes.AddRange(plugin.GetAssociatedListOfValuesCodes(parsedConfiguration));
                    }
                }
            }

            // Codes shared by several portlets are kept once, so codes A, B, A become A, B, and
            // each list of values is fetched only once.
            listOfValuesCodes = listOfValuesCodes.Distinct().ToList();

            // The filter runs through the repository's Get query, and a code with no stored row is
            // dropped without error.
            IQueryable<Lov> listOfValuesFromRepository = portalUnitOfWork
                .LovRepository
                .Get()
                .Where(x => listOfValuesCodes.Contains(x.Id));

            var listOfValues = new List<LovDto>();
            foreach (var item in listOfValuesFromRepository)
            {
                var lovDto = mapper.Map<LovDto>(item);
                // For a cascading list with a non-empty parent id, the parent is loaded and added
                // just before the child. A parent that cannot be found is skipped, and the parent
                // is not checked against entries already in the list.
                if (lovDto.IsCascading)
                {
                    if (lovDto.CascadingLookupLovId.HasValue)
                    {
                        if (lovDto.CascadingLookupLovId.Value != Guid.Empty)
                        {
                            Lov parent = portalUnitOfWork.LovRepository.GetById(lovDto.CascadingLookupLovId.Value);
                            if (parent is not null)
                            {
                                var parentDto = mapper.Map<LovDto>(parent);
                                listOfValues.Add(parentDto);
                            }
                        }
                    }
                }

                listOfValues.Add(lovDto);
            }

            // This overwrites any earlier value, and GetDataFromPortletContainers reads it to find
            // workflows and connectors used as data sources.
            this.exportData.ListOfValues = listOfValues;

            return listOfValues;
        }

        /// <summary>
        /// Returns the distinct, non-empty workflow ids or connector names that the portlets
        /// reference, depending on associatedDataType. Any value other than Workflow is handled as
        /// Connector.
        /// </summary>
        protected IList<string> GetDataFromPortletContainers(IEnumerable<PortletContainerExportDto> portletsContainers, AssociatedDataType associatedDataType)
        {
            List<string> results = new List<string>();
            // This is read from exportData, so lists of values contribute only if
            // GetListOfValuesFromPortletsContainers ran earlier for this export.
            IList<LovDto>? listOfValues = this.exportData.ListOfValues;
            foreach (PortletContainerExportDto container in portletsContainers)
            {
                foreach (PortletExportDto portlet in container.Portlets)
                {
                    IPluginPackage plugin = pluginPackageService.GetPluginPackageByCode(portlet.PortletType);
                    IPluginConfiguration parsedConfiguration = plugin.DeserializeConfigurationObject(portlet.Configuration);
                    List<string> items = associatedDataType == AssociatedDataType.Workflow ? plugin.GetAssociatedWorkflows(parsedConfiguration).ToList() : plugin.GetAssociatedConnectors(parsedConfiguration).ToList();
                    foreach (string item in items)
                    {
                        // The Contains check drops repeats and keeps the order of first
                        // appearance; null and empty entries are skipped.
                        if (!results.Contains(item) && !string.IsNullOrEmpty(item))
                        {
                            results.Add(item);
                        }
                    }

                    // This scan sits inside the portlet loop, so it repeats for each portlet and
                    // runs only when at least one portlet exists, while the Contains checks stop
                    // repeats. A workflow source adds its workflow id, and a database source adds
                    // its connector name.
                    if (listOfValues is not null)
                    {
                        foreach (var listOfValue in listOfValues)
                        {
                            StandardDataSourceConfiguration lovConfiguration = ncJsonConverter.DeserializeObject<StandardDataSourceConfiguration>(listOfValue.Configuration);
                            if (associatedDataType == AssociatedDataType.Workflow)
                            {
                                if (lovConfiguration.DataSourceType == DatasourceTypeDto.Workflow)
                                {
                                    if (!results.Contains(lovConfiguration.Workflow.Id) && !string.IsNullOrEmpty(lovConfiguration.Workflow.Id))
                                    {
                                        results.Add(lovConfiguration.Workflow.Id);
                                    }
                                }
                            }
                            else
                            {
                                if (lovConfiguration.DataSourceType == DatasourceTypeDto.Database)
                                {
                                    if (!results.Contains(lovConfiguration.Query.ConnectorName) && !string.IsNullOrEmpty(lovConfiguration.Query.ConnectorName))
                                    {
                                        results.Add(lovConfiguration.Query.ConnectorName);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Copies each translation key with only its non-empty values, so a key whose values are
        /// all empty is still exported with an empty value list. The result also replaces
        /// exportData.Translations.
        /// </summary>
        protected IEnumerable<TranslationExportDto> GetTranslationsForSelectedExport(IQueryable<Translation> translations)
        {
            List<TranslationExportDto> results = new List<TranslationExportDto>();
            foreach (Translation t in translations)
            {
                TranslationExportDto translation = new TranslationExportDto
                {
                    TranslationKey = t.TranslationKey,
                    TranslationValues = new List<TranslationValueExportDto>(),
                };
                foreach (TranslationValue tv in t.TranslationValues.Where(x => !string.IsNullOrEmpty(x.Value)))
                {
                    translation.TranslationValues.Add(new TranslationValueExportDto
                    {
                        Language = tv.Language,
                        Value = tv.Value,
                    });
                }

                results.Add(translation);
            }

            this.exportData.Translations = results;

            return results;
        }

        /// <summary>
        /// Matches the associated workflow ids against the workflows the portal returns for this
        /// user and language. It keeps the id, the name and whether each is a user workflow, and
        /// drops any id the portal does not return.
        /// </summary>
        public async Task<List<WorkflowExportDto>> GetAssociatedWorkflows(Guid sittingKey, string user, string languageCode)
        {
            IList<string> workflowIds = GetAssociatedData(AssociatedDataType.Workflow);
            // With no ids, the early return skips the portal call and leaves exportData.Workflows
            // as it was.
            if (!workflowIds.Any())
            {
                return new List<WorkflowExportDto>();
            }
            
            // use the portal's workflow service
            SharedPortalWorkflowRequest parameterRequest = new SharedPortalWorkflowRequest
            {
                DataSourceWithPagingAndFilteringWorkflow = true,
                DataSourceWorkflows = true,
                MachineWorkflow = true,
                UserWorkflow = true,
                Login = user,
                Menu = false,
                Language = languageCode
            };
            
            // Every workflow kind except menu workflows is requested, so an id of any of those
            // kinds can be matched.
            IList<WorkflowTreeItem> workflowItems = await workflowService.GetWorkflowItemsByParameter(sittingKey, parameterRequest);
            List<WorkflowExportDto> workflowDtos = workflowItems
                .Where(x => workflowIds.Contains(x.Id))
                .Select(x => new WorkflowExportDto
                {
                    Id = x.Id,
                    Name = x.Name,
                    TargetIsUserWorkflow = x.IsUserWorkflow
                }).ToList();
            this.exportData.Workflows = workflowDtos;

            return workflowDtos;
        }

        /// <summary>
        /// Follows the same pattern as GetAssociatedWorkflows but matches by connector name against
        /// the database connectors. A name the service does not return is dropped, and an empty set
        /// leaves exportData.Connectors untouched.
        /// </summary>
        public async Task<List<ConnectorExportDto>> GetAssociatedConnectors(Guid sittingKey, string user, string languageCode)
        {
            IList<string> connectorsIds = GetAssociatedData(AssociatedDataType.Connector);
            if (!connectorsIds.Any())
            {
                return new List<ConnectorExportDto>();
            }

            IEnumerable<ConnectorBaseDto> connectorsFromPluginService = await connectorService.GetDatabaseConnectors(sittingKey, user, languageCode);
            
            List<ConnectorExportDto> connectorDtos = connectorsFromPluginService
                .Where(x => connectorsIds.Contains(x.Name))
                .Select(x => new ConnectorExportDto
                {
                    Name = x.Name,
                })
                .ToList();
            this.exportData.Connectors = connectorDtos;
            return connectorDtos;
        }

        /// <summary>
        /// The JSON holds only what the earlier steps have stored on exportData.
        /// </summary>
        public string GetSerializedExportData()
        {
            return ncJsonConverter.SerializeObject(this.exportData);
        }

        /// <summary>
        /// Starts a new export by replacing exportData, which discards anything gathered for a
        /// previous export on this instance.
        /// </summary>
        public void CreateExportData(IList<TAggregate> aggregates)
        {
            this.exportData = new ExportDto<IQueryable<T>>
            {
                Data = this.GetMany(aggregates),
            };
        }

        /// <summary>
        /// Derived classes build the item DTOs from the selected aggregates, choose which portlet
        /// containers get scanned, and decide which translations belong to the export.
        /// </summary>
        public abstract IQueryable<T> GetMany(IList<TAggregate> items);
        public abstract IList<LovDto> GetAssociatedListOfValues();
        public abstract IList<string> GetAssociatedData(AssociatedDataType associatedDataType);
        public abstract IEnumerable<TranslationExportDto> GetAssociatedTranslations(IEnumerable<int> navigationItemIds);
    }
}
