/*
 * Builds navigation-item export DTOs from the database and collects what they reference. GetMany
 * walks the selected input tree, loading each item by id, mapping it and attaching its role paths,
 * and nests children the same way. The associated list-of-value and data methods flatten the tree
 * held in the base class's exportData. That way, portlet containers on every level reach the
 * base-class helpers. Translations are picked by navigation item id.
 */
using AutoMapper;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;
using Elberix.Flow.Client.Portal2.Services.Connectors;
using Elberix.Flow.Client.Portal2.Services.Workflows;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport
{
    public class NavigationItemExportService : BaseExportService<NavigationItemExportDto, BaseExportInput>
    {
        public NavigationItemExportService(IMapper mapper, IPortalUnitOfWork portalUnitOfWork, IPluginPackageService pluginPackageService,
            IWorkflowService workflowService, IConnectorService connectorService, INcJsonConverter ncJsonConverter)
            : base(mapper, portalUnitOfWork, pluginPackageService, 
                  workflowService, connectorService, ncJsonConverter)
        {
        }

        public override IQueryable<NavigationItemExportDto> GetMany(IList<BaseExportInput> aggregates)
        {
            var navigationItems = new List<NavigationItemExportDto>();
            
            AggregateData(navigationItems, aggregates);

            return navigationItems.AsQueryable();
        }

        public override IList<LovDto> GetAssociatedListOfValues()
        {
            var navigationItems = new List<NavigationItemExportDto>();
            
            // exportData.Data holds only the top-level nodes; flattening them also reaches
            // containers on nested items.
            var allNavigationItems = exportData.Data.ToList();

            AggregateData(navigationItems, allNavigationItems);

            var containers = navigationItems.SelectMany(it => it.PortletContainers);

            return GetListOfValuesFromPortletsContainers(containers);
        }

        public override IList<string> GetAssociatedData(AssociatedDataType associatedDataType)
        {
            var allNavigationItems = exportData.Data.ToList();

            var navigationItems = new List<NavigationItemExportDto>();
            
            // This is the same depth-first flattening as the AggregateData overload used above,
            // with the arguments in the opposite order.
            DeAggregateData(allNavigationItems, navigationItems);

            var containers = navigationItems.SelectMany(item => item.PortletContainers);

            return GetDataFromPortletContainers(containers, associatedDataType);
        }

        public override IEnumerable<TranslationExportDto> GetAssociatedTranslations(IEnumerable<int> navigationItemIds)
        {
            // Ids are widened to int? so Contains compares against the nullable NavigationItemId;
            // translations without an item id never match.
            var ids = navigationItemIds.Select(navigationItem => (int?)navigationItem).ToList();
            var translations = portalUnitOfWork.TranslationRepository.Get()
                .Where(x => ids.Contains(x.NavigationItemId));

            return GetTranslationsForSelectedExport(translations);
        }

        /// <summary>
        /// Rebuilds the selected tree: each input becomes a mapped DTO with its FlowRoles filled
        /// from the role links. Its children are recursed into that DTO's own NavigationItems, so
        /// the output has the same shape as the input.
        /// </summary>
        private void AggregateData(IList<NavigationItemExportDto> navigationItems, IList<BaseExportInput> inputs)
        {
            foreach (var input in inputs)
            {
                var navigationItemFromDb = portalUnitOfWork.NavigationItemRepository.GetById(input.Id);

                var navigationItem = mapper.Map<NavigationItemExportDto>(navigationItemFromDb);

                // When the role links are null, FlowRoles keeps whatever the mapping produced.
                if (navigationItemFromDb.FlowRoleToNavigationItems is not null)
                {
                    foreach (var role in navigationItemFromDb.FlowRoleToNavigationItems)
                        navigationItem.FlowRoles.Add(role.RolePath);
                }

                navigationItems.Add(navigationItem);
                if (input.Children.Count > 0)
                    AggregateData(navigationItem.NavigationItems, input.Children);
            }
        }

        /// <summary>
        /// Flattens a DTO tree depth-first, parent before children: A with children B (which has C)
        /// and D yields A, B, C, D.
        /// </summary>
        private void AggregateData(IList<NavigationItemExportDto> flatNavigationItems, IList<NavigationItemExportDto> navigationItems)
        {
            foreach (var navigationItem in navigationItems)
            {
                flatNavigationItems.Add(navigationItem);

                if (navigationItem.NavigationItems.Count > 0)
                    AggregateData(flatNavigationItems, navigationItem.NavigationItems);
            }
        }

        private void DeAggregateData( IList<NavigationItemExportDto> navigationItems,IList<NavigationItemExportDto> flatNavigationItems)
        {
            foreach (var navigationItem in navigationItems)
            {
                flatNavigationItems.Add(navigationItem);

                if (navigationItem.NavigationItems.Count > 0)
                    DeAggregateData(navigationItem.NavigationItems,flatNavigationItems);
            }
        }
    }
}
