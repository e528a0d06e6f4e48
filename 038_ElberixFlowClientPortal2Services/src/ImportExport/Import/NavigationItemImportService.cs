/*
 * Recreates an exported navigation item and, recursively, its whole subtree. Each item is added to
 * the repository with a unique identifier, its known roles and a translation, and its source id is
 * recorded against the new id in the import mapper. Its portlet containers are imported under it
 * before its child items, which are numbered by their position in the export.
 */
using System;
using System.Linq;
using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Mappers;
using Elberix.Flow.Client.Portal2.Services.Translations;
using shortid;
using shortid.Configuration;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Import;

public class NavigationItemImportService(
    IPortalUnitOfWork portalUnitOfWork,
    IImportExecutor<PortletContainerExportDto> sectionImportExecutor,
    ITranslationService<NavigationItem> translationService,
    IImportMapper importMapper,
    IImportRoleMapper importRoleMapper)
: IImportService<NavigationItemExportDto, NavigationItem>
{
    private readonly IImportExecutor<PortletContainerExportDto> portletContainerImportExecutor =
        sectionImportExecutor ?? throw new ArgumentNullException(nameof(sectionImportExecutor));
    private readonly ITranslationService<NavigationItem> translationService =
        translationService ?? throw new ArgumentNullException(nameof(translationService));
    private readonly IImportMapper importMapper = importMapper ?? throw new ArgumentNullException(nameof(importMapper));
    private readonly IImportRoleMapper importRoleMapper = importRoleMapper ?? throw new ArgumentNullException(nameof(importRoleMapper));
    private readonly IPortalUnitOfWork portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));

    public NavigationItem Add(NavigationItemExportDto navigationItemExportDto, int? parentId = null, int orderId = 0)
    {
        // Role links start as an empty list so the loop below can append to it.
        var navigationItem = new NavigationItem
        {
            Title = navigationItemExportDto.Title,
            OrderId = orderId,
            UniqueIdentifier = PrepareUniqueIdentifier(navigationItemExportDto.UniqueIdentifier),
            ParentId = parentId,
            FlowRoleToNavigationItems = []
        };

        portalUnitOfWork.NavigationItemRepository.Add(navigationItem);

        // Roles the role mapper does not recognise are dropped without error.
        foreach (var role in navigationItemExportDto.FlowRoles)
        {
            if (importRoleMapper.HasRole(role))
            {
                navigationItem.FlowRoleToNavigationItems.Add(new FlowRoleToNavigationItem
                {
                    NavigationItemId = navigationItem.Id,
                    RolePath = role,
                });
            }
        }

        translationService.Add(navigationItem);

        // When sections exist, only the first section's containers are used; otherwise the item's
        // own container list is taken.
        var containers = navigationItemExportDto.Sections != null && navigationItemExportDto.Sections.Any()
            ? navigationItemExportDto.Sections[0].PortletContainers
            : navigationItemExportDto.PortletContainers;

        // The new id is passed first and the exported id second.
        importMapper.AddNavigationItemIdMapper(navigationItem.Id, navigationItemExportDto.Id);

        portletContainerImportExecutor.AddMany(containers, navigationItem.Id);

        if (navigationItemExportDto.NavigationItems.Count > 0)
        {
            for (int i = 0; i < navigationItemExportDto.NavigationItems.Count; i++)
            {
                // Children get order ids 0, 1, 2 and so on by export position, since the newly
                // created parent has no earlier children.
                Add(navigationItemExportDto.NavigationItems[i], navigationItem.Id, i);
            }
        }

        return navigationItem;
    }

    /// <summary>
    /// Keeps the exported identifier when it is non-empty and unused by any navigation item;
    /// otherwise returns a generated 8-character short id, e.g. an already used "home" or an empty
    /// value both get a fresh id.
    /// </summary>
    private string PrepareUniqueIdentifier(string uniqueIdentifier)
    {
        if (!string.IsNullOrEmpty(uniqueIdentifier))
        {
            var portlet = portalUnitOfWork.NavigationItemRepository.Get().Any(x => x.UniqueIdentifier == uniqueIdentifier);
            if (!portlet)
            {
                return uniqueIdentifier;
            }
        }
        var shortId = new GenerationOptions(length: 8);
        return ShortId.Generate(shortId);
    }
}
