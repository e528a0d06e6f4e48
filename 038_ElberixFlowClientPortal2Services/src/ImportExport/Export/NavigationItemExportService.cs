/*
 * Exports navigation-item trees. GetMany turns a tree of export inputs into mapped DTOs by loading
 * each item from the portal unit of work and nesting its children in the same shape as the inputs.
 * The associated-data methods instead read the already stored ExportData.Data, flatten it in
 * pre-order, and pass the portlet containers of every item to base-class helpers. Because these
 * methods read ExportData, they depend on export data having been created first. Translations are
 * chosen by a query on navigation-item id.
 */
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;
using Elberix.Flow.Client.Portal2.Services.Connectors;
using Elberix.Flow.Client.Portal2.Services.Workflows;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Export;

public class NavigationItemExportService(
    IMapper mapper,
    IPortalUnitOfWork portalUnitOfWork,
    IPluginPackageService pluginPackageService,
    IWorkflowService workflowService,
    IConnectorService connectorService,
    INcJsonConverter ncJsonConverter)
    : BaseExportService<NavigationItemExportDto, BaseExportInput>(mapper, portalUnitOfWork, pluginPackageService, workflowService, connectorService, ncJsonConverter)
{
    /// <summary>
    /// The result is an IQueryable over a list built in memory, not a database query.
    /// </summary>
    public override IQueryable<NavigationItemExportDto> GetMany(IList<BaseExportInput> aggregates)
    {
        var navigationItems = new List<NavigationItemExportDto>();
        AggregateData(navigationItems, aggregates);
        return navigationItems.AsQueryable();
    }

    public override IList<LovDto> GetAssociatedListOfValues()
    {
        // Overload resolution picks the DTO-to-DTO AggregateData, because ExportData.Data must be
        // a NavigationItemExportDto list to be passed to DeAggregateData below. So this flattens
        // the stored tree without going back to the repository.
        var items = new List<NavigationItemExportDto>();

        var data = ExportData.Data.ToList();
        AggregateData(items, data);

        var portlets = items.SelectMany(it => it.PortletContainers);
        return GetListOfValuesFromPortletsContainers(portlets);
    }

    public override IList<string> GetAssociatedData(AssociatedDataType associatedDataType)
    {
        var data = ExportData.Data.ToList();
        var flatData = new List<NavigationItemExportDto>();
        DeAggregateData(data, flatData);

        var portlets = flatData.SelectMany(item => item.PortletContainers);

        return GetDataFromPortletContainers(portlets, associatedDataType);
    }

    /// <summary>
    /// Translations with a null NavigationItemId are left out. Ids are materialized once, so the
    /// Contains filter runs against a fixed list.
    /// </summary>
    public override IEnumerable<TranslationExportDto> GetAssociatedTranslations(IEnumerable<int> navigationItemIds)
    {
        var ids = navigationItemIds.Select(navigationItem => navigationItem).ToList();
        var query = PortalUnitOfWork.TranslationRepository
            .Get()
            .Where(x => x.NavigationItemId.HasValue && ids.Contains(x.NavigationItemId.Value));
        return GetTranslationsForSelectedExport(query);
    }

    /// <summary>
    /// Builds the DTO tree recursively. Each input's children are mapped into that item's
    /// NavigationItems, so the hierarchy follows the inputs, not the database. The role paths of
    /// the item's FlowRoleToNavigationItems links are added to FlowRoles after mapping.
    /// </summary>
    private void AggregateData(IList<NavigationItemExportDto> navigationItems, IList<BaseExportInput> inputs)
    {
        foreach (var input in inputs)
        {
            var navigationItemFromDb = PortalUnitOfWork.NavigationItemRepository.GetById(input.Id);
            var navigationItem = Mapper.Map<NavigationItemExportDto>(navigationItemFromDb);
            if (navigationItemFromDb.FlowRoleToNavigationItems != null)
            {
                foreach (var flowRole in navigationItemFromDb.FlowRoleToNavigationItems)
                {
                    navigationItem.FlowRoles.Add(flowRole.RolePath);
                }
            }

            navigationItems.Add(navigationItem);
            if (input.Children.Count > 0)
            {
                AggregateData(navigationItem.NavigationItems, input.Children);
            }
        }
    }

    /// <summary>
    /// Flattens in pre-order. For example, A(B(C)), D becomes A, B, C, D. The parent is added
    /// before its children are visited.
    /// </summary>
    private void AggregateData(IList<NavigationItemExportDto> flatNavigationItems, IList<NavigationItemExportDto> navigationItems)
    {
        foreach (var navigationItem in navigationItems)
        {
            flatNavigationItems.Add(navigationItem);
            if (navigationItem.NavigationItems.Count > 0)
            {
                AggregateData(flatNavigationItems, navigationItem.NavigationItems);
            }
        }
    }

    /// <summary>
    /// Flattens in the same pre-order as the DTO overload of AggregateData, with the source and
    /// destination arguments swapped.
    /// </summary>
    private void DeAggregateData(IList<NavigationItemExportDto> navigationItems, IList<NavigationItemExportDto> flatNavigationItems)
    {
        foreach (var navigationItem in navigationItems)
        {
            flatNavigationItems.Add(navigationItem);
            if (navigationItem.NavigationItems.Count > 0)
            {
                DeAggregateData(navigationItem.NavigationItems, flatNavigationItems);
            }
        }
    }
}
