/*
 * Exports selected portlet containers. Each input id is loaded, mapped and wrapped in its own
 * BaseExportDto. The base class helpers then take the related LOVs, workflow ids and connector
 * names from those containers.
 */
using AutoMapper;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;
using Elberix.Flow.Client.Portal2.Plugins;
using Elberix.Flow.Client.Portal2.Services.Connectors;
using Elberix.Flow.Client.Portal2.Services.Workflows;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Export;

public class ContainerExportService : BaseExportService<BaseExportDto, BaseExportInput>
{
    public ContainerExportService(IMapper mapper,
        IPortalUnitOfWork portalUnitOfWork,
        IPluginPackageService pluginPackageService,
        IWorkflowService workflowService,
        IConnectorService connectorService,
        INcJsonConverter ncJsonConverter) :
        base(mapper, portalUnitOfWork, pluginPackageService, workflowService, connectorService, ncJsonConverter)
    {
    }
    
    public override IList<LovDto> GetAssociatedListOfValues()
    {
        // Flattens the containers of every aggregate so that one LOV scan covers all of them.
        var portletContainers = ExportData.Data.ToList().SelectMany( it => it.PortletContainers);
        return GetListOfValuesFromPortletsContainers(portletContainers);
    }

    public override IList<string> GetAssociatedData(AssociatedDataType associatedDataType)
    {
        var portletContainers = ExportData.Data.ToList().SelectMany(item => item.PortletContainers);
        return GetDataFromPortletContainers(portletContainers, associatedDataType);
    }

    /// <summary>
    /// Selects the translations tied to the given portlets; rows with no portlet id never match.
    /// </summary>
    public override IEnumerable<TranslationExportDto> GetAssociatedTranslations(IEnumerable<int> portletIds)
    {
        // Materialized so that the repository query checks membership against a concrete list.
        var ids = portletIds.Select(portletId => portletId).ToList();
        
        var translations =  PortalUnitOfWork.TranslationRepository
            .Get()
            .Where(x => x.PortletId != null && ids.Contains(x.PortletId.Value));

        return GetTranslationsForSelectedExport(translations);
    }
    
    /// <summary>
    /// Adds one aggregate per input; an input whose id maps to no container is still passed to the
    /// mapper as the repository returned it.
    /// </summary>
    protected virtual void AggregateData(IList<BaseExportDto> portletsContainer, IList<BaseExportInput> inputs)
    {
        foreach (var input in inputs)
        {
            var aggregate = new BaseExportDto();

            var portletContainer = PortalUnitOfWork.PortletContainerRepository.GetById(input.Id);

            var portletContainerDto = Mapper.Map<PortletContainerExportDto>(portletContainer);

            // Each exported container gets Row -1 and Col 0 in place of its stored position.
            portletContainerDto.Row = -1;
            portletContainerDto.Col = 0;

            aggregate.PortletContainers.Add(portletContainerDto);

            portletsContainer.Add(aggregate);
        }
    }
    
    public override IQueryable<BaseExportDto> GetMany(IList<BaseExportInput> aggregates)
    {
        var data = new List<BaseExportDto>();

        AggregateData(data, aggregates);

        // The in-memory list is exposed as a queryable, so later ToList calls on Data only copy
        // it.
        return data.AsQueryable();
    }
}
