/*
 * Manages the portal's navigation entries through the unit of work's repositories and keeps the
 * translation service in step with each add, update and delete. Add gives a new entry the next
 * order slot among its siblings and an eight-character short identifier, then links it to its role
 * paths. Delete removes an entry depth-first: its children, then the portlets in its containers,
 * then the entry itself. The read methods return single entries, the direct children of one
 * parent, or the whole tree built from root entries down, optionally filtered by role-path prefix.
 */
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Dto;
using shortid;
using shortid.Configuration;
using System;
using Elberix.Flow.Client.Portal2.Services.Translations;

namespace Elberix.Flow.Client.Portal2.Services
{
    public class NavigationItemService : IPersonalizedNavigationItemService, IHierarchicalEntityService<NavigationItemDto>
    {
        private readonly IMapper mapper;
        private readonly IPortalUnitOfWork portalUnitOfWork;
        private readonly INavigationItemPropertyUpdater navigationItemPropertyUpdater;
        private readonly ITranslationService<NavigationItem> translationService;

        private readonly IHierarchicalEntityService<PortletDto> portletHierarchicalEntityService;
        public NavigationItemService(
            IMapper mapper, 
            IPortalUnitOfWork portalUnitOfWork, 
            INavigationItemPropertyUpdater navigationItemPropertyUpdater,
            ITranslationService<NavigationItem> translationService,
            IHierarchicalEntityService<PortletDto> portletHierarchicalEntityService)
        {
            this.mapper = mapper ?? throw new System.ArgumentNullException(nameof(mapper));
            this.portalUnitOfWork = portalUnitOfWork ?? throw new System.ArgumentNullException(nameof(portalUnitOfWork));
            this.navigationItemPropertyUpdater = navigationItemPropertyUpdater ?? throw new System.ArgumentNullException(nameof(navigationItemPropertyUpdater));
            this.translationService = translationService ?? throw new System.ArgumentNullException(nameof(translationService));
            this.portletHierarchicalEntityService = portletHierarchicalEntityService ?? throw new System.ArgumentNullException(nameof(portletHierarchicalEntityService));
        }

        public NavigationItemDto Add(NavigationItemDto dto, int? parentId = null)
        {
            var item = mapper.Map<NavigationItem>(dto);

            // A first child under a parent keeps order 0.
            item.OrderId = 0;
            item.UniqueIdentifier = ShortId.Generate(new GenerationOptions(false, false, 8));
            // Max throws on an empty sequence, so at least one sibling under this parent must
            // exist before taking it, since OrderId is not nullable.
            if (portalUnitOfWork.NavigationItemRepository.Get().Any(x => x.ParentId == item.ParentId))
            {
                // Appends after the highest sibling order, so siblings with OrderId 0, 1 and 4
                // give the new entry 5; gaps are not filled.
                item.OrderId = portalUnitOfWork.NavigationItemRepository.Get().Where(x => x.ParentId == item.ParentId).Max(x => x.OrderId) + 1;
            }
            portalUnitOfWork.NavigationItemRepository.Add(item);
            // The first flush runs before the translation and role-link steps, which use the
            // stored entity and its Id.
            portalUnitOfWork.Flush();

            this.translationService.Add(item);

            // Any link list the mapper produced is replaced, so the links always come from
            // FlowRoles, one per role path; a null FlowRoles counts as no roles.
            item.FlowRoleToNavigationItems = new List<FlowRoleToNavigationItem>();

            if (item.FlowRoles == null)
            {
                item.FlowRoles = new List<string>();
            }
            foreach (var role in item.FlowRoles)
            {
                item.FlowRoleToNavigationItems.Add(new FlowRoleToNavigationItem { RolePath = role, NavigationItemId = item.Id });
            }
            // The second flush stores the role links added above.
            portalUnitOfWork.Flush();

            return mapper.Map<NavigationItemDto>(item);
        }

        /// <summary>
        /// Loads the stored entity by Id, lets the property updater copy the DTO values onto it,
        /// and then passes the changed entity to the translation service.
        /// </summary>
        public void Update(NavigationItemDto dto)
        {
            var navigationItem = portalUnitOfWork.NavigationItemRepository.GetById(dto.Id);

            this.navigationItemPropertyUpdater.Update(navigationItem, dto);

            this.translationService.Update(navigationItem);
        }

        public void Delete(int id)
        {
            var navigationItem = portalUnitOfWork.NavigationItemRepository.GetById(id);
            // An unknown id is ignored rather than reported.
            if (navigationItem == null)
            {
                return;
            }
          
            DeleteNavigationItem(navigationItem);
        }

        /// <summary>
        /// Children go first and recurse through this same method, so a whole subtree is removed
        /// bottom-up before the entry and its translations.
        /// </summary>
        private void DeleteNavigationItem(NavigationItem navigationItem)
        {
            this.DeleteChildrenNavigationItems(navigationItem.Id);
            
            this.DeleteAllPortlets(navigationItem.PortletContainers);
            
            this.portalUnitOfWork.NavigationItemRepository.Delete(navigationItem);
            
            this.translationService.Delete(navigationItem);
        }

        private void DeleteAllPortlets(IList<PortletContainer> portletContainers)
        {
            if (portletContainers == null)
            {
                return;
            }
            
            // Portlet ids are gathered into a list first, so the portlet service's deletions run
            // outside the enumeration of the containers.
            var listOfPortletIds = portletContainers
                .SelectMany(pc => pc.Portlets.Select(p => p.Id))
                .ToList();

            foreach (var portletId in listOfPortletIds)
            {
                this.portletHierarchicalEntityService.Delete(portletId);
            }
        }

        /// <summary>
        /// With null roles every entry is returned; an empty role list returns none. An entry
        /// passes when any of its role paths starts with one of the roles, so role "Sales" matches
        /// path "Sales/Managers". Only entries reachable from a kept root appear, so a kept child
        /// whose parent is filtered out is dropped.
        /// </summary>
        public List<NavigationItemDto> GetPersonalizedItems(List<string> roles = null)
        {
            var toReturn = new List<NavigationItemDto>();
            var items = portalUnitOfWork.NavigationItemRepository.Get();
            if (roles != null)
            {
                var navigationItemIds = new List<int>();
                // The link table is loaded into memory; an id can be added more than once when
                // several roles match, which does not affect the Contains filter.
                foreach (var flowRole in portalUnitOfWork.FlowRoleToNavigationItemRepository.Get().ToList())
                {
                    foreach (var role in roles)
                    {
                        if (flowRole.RolePath.StartsWith(role))
                        {
                            navigationItemIds.Add(flowRole.NavigationItemId);    
                        }
                    }
                }
                items = items.Where(x => navigationItemIds.Contains(x.Id)).OrderBy(x => x.ParentId);
            }
            else
            {
                items = items.OrderBy(x => x.ParentId);
            }

            BuildNavigationItems(items.ToList(), toReturn);
            return toReturn;
        }

        /// <summary>
        /// Returns the direct children of an entry in their order; with roles, only the children
        /// linked to a role path that starts with one of them, as in GetPersonalizedItems.
        /// </summary>
        public List<NavigationItemDto> GetMany(int parentId, List<string> roles = null)
        {
            var items = portalUnitOfWork.NavigationItemRepository.Get().Where(x => x.ParentId == parentId).OrderBy(x => x.OrderId).ToList();
            if (roles != null)
            {
                var navigationItemIds = portalUnitOfWork.FlowRoleToNavigationItemRepository.Get().ToList()
                    .Where(x => roles.Any(role => x.RolePath.StartsWith(role)))
                    .Select(x => x.NavigationItemId)
                    .ToList();
                items = items.Where(x => navigationItemIds.Contains(x.Id)).ToList();
            }

            return mapper.Map<List<NavigationItemDto>>(items);
        }

        /// <summary>
        /// Case-insensitive match that skips the entry with the given id, so an entry does not
        /// clash with its own identifier when edited.
        /// </summary>
        public bool Exists(int? id, string uniqueIdentifier = null)
        {
            return portalUnitOfWork.NavigationItemRepository.Get().Any(x => x.UniqueIdentifier.ToLower() == uniqueIdentifier.ToLower() && x.Id != id);
        }

        public NavigationItemDto Get(int id)
        {
            var navigationItem = portalUnitOfWork.NavigationItemRepository.GetById(id);

            return mapper.Map<NavigationItemDto>(navigationItem);
        }

        public NavigationItemDto Get(string uniqueIdentifier)
        {
            var navigationItem = portalUnitOfWork.NavigationItemRepository.Get().FirstOrDefault(x => x.UniqueIdentifier == uniqueIdentifier);

            return mapper.Map<NavigationItemDto>(navigationItem);
        }

        private void BuildNavigationItems(List<NavigationItem> entities, List<NavigationItemDto> toReturn)
        {
            // Roots are the entries without a ParentId; each root and every child list is ordered
            // by OrderId.
            var rootItems = entities.Where(x => !x.ParentId.HasValue).OrderBy(x => x.OrderId).ToList();
            var subItems = entities.Where(x => x.ParentId.HasValue).OrderBy(x => x.OrderId).ToList();
            foreach (var rootItem in rootItems)
            {
                var dto = mapper.Map<NavigationItemDto>(rootItem);
                toReturn.Add(dto);
                BuildNavigationItem(dto, subItems);
            }
        }

        /// <summary>
        /// Sets Level to the depth (0 for roots), marks HasChildren when children exist, and
        /// recurses into each child with level + 1. Every call scans the whole flat list for its
        /// children.
        /// </summary>
        private void BuildNavigationItem(NavigationItemDto currentItem, List<NavigationItem> items, int level = 0)
        {
            var childItems = items.Where(x => x.ParentId == currentItem.Id).OrderBy(x => x.OrderId).ToList();
            currentItem.Level = level;

            if (childItems.Count > 0)
            {
                currentItem.HasChildren = true;
            }

            var childLevel = level + 1;

            foreach (var child in childItems)
            {
                var mapped = mapper.Map<NavigationItemDto>(child);
                currentItem.NavigationItems.Add(mapped);
                this.BuildNavigationItem(mapped, items, childLevel);
            }
        }

        private void DeleteChildrenNavigationItems(int parentId)
        {
            // Child ids are read up front, and each child is fetched again by id before its own
            // recursive delete.
            var childItems = portalUnitOfWork.NavigationItemRepository.Get()
                .Where(x => x.ParentId == parentId)
                .Select(x => x.Id)
                .ToList();

            foreach (var childItem in childItems)
            {
                var entity = this.portalUnitOfWork.NavigationItemRepository.GetById(childItem);
                this.DeleteNavigationItem(entity);
            }
        }
    }
}
