/*
 * Recreates an exported navigation item tree in the portal store. Add builds the entity and
 * attaches only the roles the role mapper recognises. It then registers translations and the
 * new-to-exported id mapping, and imports the item's portlet containers through the container
 * executor. Finally it recurses into the child items, using each child's list index as its order.
 * A supplied unique identifier is kept only if no stored item already uses it; otherwise a random
 * one is generated.
 */
using System;
using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Mappers;
using Elberix.Flow.Client.Portal2.Services.Translations;
using shortid.Configuration;
using shortid;
using System.Linq;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport
{
    public class NavigationItemImportService : IImportService<NavigationItemExportDto, NavigationItem>
    {
        private readonly IImportExecutor<PortletContainerExportDto> portletContainerImportExecutor;
        private readonly IImportMapper importMapper;
        private readonly IImportRoleMapper importRoleMapper;
        private readonly IPortalUnitOfWork portalUnitOfWork;
        private readonly ITranslationService<NavigationItem> translationService;

        public NavigationItemImportService(IPortalUnitOfWork portalUnitOfWork, IImportExecutor<PortletContainerExportDto> sectionImportExecutor, ITranslationService<NavigationItem> translationService, IImportMapper importMapper, IImportRoleMapper importRoleMapper)
        {
            this.portletContainerImportExecutor = sectionImportExecutor ?? throw new ArgumentNullException(nameof(sectionImportExecutor));
            this.translationService = translationService ?? throw new ArgumentNullException(nameof(translationService));
            this.importMapper = importMapper ?? throw new ArgumentNullException(nameof(importMapper));
            this.importRoleMapper = importRoleMapper ?? throw new ArgumentNullException(nameof(importRoleMapper));
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
        }

        /// <summary>
        /// parentId is null for a root item; orderId is the item's position among its siblings.
        /// </summary>
        public NavigationItem Add(NavigationItemExportDto navigationItemExportDto, int? parentId = null, int orderId = 0)
        {
            var navigationItem = new NavigationItem
                                     {
                                         Title = navigationItemExportDto.Title,
                                         OrderId = orderId,
                                         UniqueIdentifier = PrepareUniqueIdentifier(navigationItemExportDto.UniqueIdentifier),
                                         ParentId = parentId,
                                         FlowRoleToNavigationItems = new System.Collections.Generic.List<FlowRoleToNavigationItem>()
                                     };

            // Added before navigationItem.Id is used below for role links, the id mapping,
            // container import and the children's parentId.
            portalUnitOfWork.NavigationItemRepository.Add(navigationItem);

            // A role the role mapper does not know is skipped rather than failing the import.
            foreach (var flowRole in navigationItemExportDto.FlowRoles)
            {
                if (importRoleMapper.HasRole(flowRole))
                {
                    navigationItem.FlowRoleToNavigationItems.Add(new FlowRoleToNavigationItem { NavigationItemId = navigationItem.Id, RolePath = flowRole });
                }
            }

            translationService.Add(navigationItem);

            // When Sections has entries, only the first section's containers are imported and the
            // item's own PortletContainers list is ignored. Otherwise the item's own list is used.
            var portletContainerDtos = navigationItemExportDto.Sections != null && navigationItemExportDto.Sections.Any() ? navigationItemExportDto.Sections[0].PortletContainers : navigationItemExportDto.PortletContainers;

            importMapper.AddNavigationItemIdMapper(navigationItem.Id, navigationItemExportDto.Id);
            portletContainerImportExecutor.AddMany(portletContainerDtos, navigationItem.Id);

            // Each child gets its list index as orderId, so the children get orders 0, 1, 2 in
            // exported order. Each child is imported fully, including its containers and
            // descendants, before the next one starts.
            if (navigationItemExportDto.NavigationItems.Count > 0)
            {
                for (var i = 0; i < navigationItemExportDto.NavigationItems.Count; i++)
                {
                    Add(navigationItemExportDto.NavigationItems[i], navigationItem.Id, i);
                }
            }

            return navigationItem;
        }

        /// <summary>
        /// Returns the given identifier unless it is null or empty, or already used by a stored
        /// item. For example, an imported "home" that clashes with an existing "home" is replaced.
        /// </summary>
        private string PrepareUniqueIdentifier(string uniqueIdentifier)
        {
            if (!string.IsNullOrEmpty(uniqueIdentifier))
            {
                var navItemsWithTheSameIdentifier = portalUnitOfWork.NavigationItemRepository.Get().Any(x => x.UniqueIdentifier == uniqueIdentifier);

                if (!navItemsWithTheSameIdentifier)
                {
                    return uniqueIdentifier;
                }
            }

            // Eight characters, letters only, with no digits or special characters.
            return ShortId.Generate(new GenerationOptions(useNumbers: false, useSpecialCharacters: false, length: 8));
        }
    }
}
