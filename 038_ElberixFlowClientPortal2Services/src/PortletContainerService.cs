/*
 * Manages portlet containers that belong to navigation items, using the portal unit of work for
 * storage and separate translation services for containers and portlets. Create, update, position,
 * delete and role-filtered listing work on single containers. Moving portlets reassigns them to a
 * target container and gives every portlet there an equal share of 100 as its Size. It then
 * refreshes their translations and tidies the containers they left: empty ones are deleted and
 * ones left with one portlet become Default. Copying hands each portlet to the portlet service,
 * then resizes and translates the copies in the new container.
 */
using AutoMapper;

using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.DAL.Enums;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Dto.PortletContainer;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Services.Translations;

namespace Elberix.Flow.Client.Portal2.Services
{
    /// <summary>
    /// Under the hierarchical contract, a container's parent is a navigation item id: Add stores it
    /// as NavigationItemId, and GetMany filters on it.
    /// </summary>
    public class PortletContainerService : IHierarchicalEntityService<PortletContainerDto>, IPortletContainerService
    {
        private readonly IMapper _mapper;
        private readonly IPortalUnitOfWork _portalUnitOfWork;
        private readonly ITranslationService<PortletContainer> _translationService;
        private readonly ITranslationService<Portlet> _portletTranslationService;
        private readonly ISafeContentManager _safeContentManager;
        private readonly IPortletService _portletService;

        public PortletContainerService(
            IMapper mapper,
            IPortalUnitOfWork portalUnitOfWork,
            ITranslationService<PortletContainer> translationService,
            ITranslationService<Portlet> portleTranslationService,
            ISafeContentManager safeContentManager,
            IPortletService portletService)
        {
            _mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
            _portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
            _translationService = translationService ?? throw new ArgumentNullException(nameof(translationService));
            _portletTranslationService = portleTranslationService ?? throw new ArgumentNullException(nameof(portleTranslationService));
            _safeContentManager = safeContentManager ?? throw new ArgumentNullException(nameof(safeContentManager));
            _portletService = portletService ?? throw new ArgumentNullException(nameof(portletService));
        }

        /// <summary>
        /// Every new container starts with OrderId 0 and no portlets. The unit of work is flushed
        /// before translations are added and the DTO is mapped, and callers such as AttachClipboard
        /// use the returned Id to load the container again.
        /// </summary>
        public PortletContainerDto Add(PortletContainerDto dto, int? parentId = null)
        {
            if (parentId == null)
            {
                // A null parentId is rejected with a plain Exception before anything is written.
                throw new Exception("Cannot add portlet container without section");
            }

            var entity = new PortletContainer
            {
                OrderId = 0,
                Title = dto.Title,
                Row = dto.Row,
                Col = dto.Col,
                SizeX = dto.SizeX,
                SizeY = dto.SizeY,
                AutoHideHeader = dto.AutoHideHeader,
                HeaderVisibility = dto.HeaderVisibility,
                Portlets = new List<Portlet>(),
                Type = dto.Type,
                NavigationItemId = (int) parentId
            };

            _portalUnitOfWork.PortletContainerRepository.Add(entity);
            _portalUnitOfWork.Flush();

            _translationService.Add(entity);

            return _mapper.Map<PortletContainerDto>(entity);
        }

        /// <summary>
        /// Copies only the title, type and header settings. Size and grid position are left to
        /// UpdatePosition.
        /// </summary>
        public void Update(PortletContainerDto dto)
        {
            var entity = _portalUnitOfWork.PortletContainerRepository.GetById(dto.Id);
            entity.Title = dto.Title;
            entity.Type = dto.Type;
            entity.AutoHideHeader = dto.AutoHideHeader;
            entity.HeaderVisibility = dto.HeaderVisibility;

            // Each portlet in the DTO contributes only its OrderId, so this loop reorders the
            // container's portlets without touching their other fields.
            foreach (var item in dto.Portlets)
            {
                var portlet = _portalUnitOfWork.PortletRepository.GetById(item.Id);

                portlet.OrderId = item.OrderId;
                _portalUnitOfWork.PortletRepository.Update(portlet);
            }

            _translationService.Update(entity);
            _portalUnitOfWork.PortletContainerRepository.Update(entity);
        }

        public void UpdatePosition(PortletContainerDto dto)
        {
            var entity = _portalUnitOfWork.PortletContainerRepository.GetById(dto.Id);

            // Unlike Update, an unknown id is ignored here and nothing is written.
            if (entity == null)
            {
                return;
            }

            entity.SizeX = dto.SizeX;
            entity.SizeY = dto.SizeY;
            entity.Row = dto.Row;
            entity.Col = dto.Col;
            entity.AutoHideHeader = dto.AutoHideHeader;
            entity.HeaderVisibility = dto.HeaderVisibility;

            _portalUnitOfWork.PortletContainerRepository.Update(entity);
        }

        /// <summary>
        /// Only an empty container is removed, with its translations deleted before the entity.
        /// With exactly one portlet it is reset to Default instead, and with two or more nothing
        /// happens.
        /// </summary>
        public void Delete(int id)
        {
            var portletContainer = _portalUnitOfWork.PortletContainerRepository.GetById(id);

            if (portletContainer.Portlets.Count <= 0)
            {
                _translationService.Delete(portletContainer);
                _portalUnitOfWork.PortletContainerRepository.Delete(portletContainer);
            }
            else if(portletContainer.Portlets.Count == 1)
            {
                portletContainer.Type = PortletContainerType.Default;
                _portalUnitOfWork.PortletContainerRepository.Update(portletContainer);
            }
        }

        /// <summary>
        /// Returns the containers of one navigation item in their order. With roles, they are
        /// returned only when the navigation item is linked to a role path that starts with one of
        /// them.
        /// </summary>
        public List<PortletContainerDto> GetMany(int parentId, List<string> roles = null)
        {
            // A null roles list skips the check. A non-null list, even an empty one, needs a
            // match: for example, role "Admin" matches role path "Admin/Sales" through StartsWith.
            // A navigation item with no role paths yields an empty list.
            if (roles != null)
            {
                var rolePaths = _portalUnitOfWork.FlowRoleToNavigationItemRepository.Get().Where(x => x.NavigationItemId == parentId).Select(x => x.RolePath).ToList();
                if (!rolePaths.Any(path => roles.Any(role => path.StartsWith(role))))
                {
                    return new List<PortletContainerDto>();
                }
            }

            var entities = _portalUnitOfWork.PortletContainerRepository.Get().Where(x => x.NavigationItemId == parentId).OrderBy(x => x.OrderId).ToList();
            return _mapper.Map<List<PortletContainerDto>>(entities);
        }

        /// <summary>
        /// Containers carry no unique identifier, so only the id is matched.
        /// </summary>
        public bool Exists(int? id, string uniqueIdentifier = null)
        {
            // A null id returns false without querying the repository.
            return id.HasValue && _portalUnitOfWork.PortletContainerRepository.Get().Any(x => x.Id == id.Value);
        }

        public PortletContainerDto Get(int id)
        {
            var entity = _portalUnitOfWork.PortletContainerRepository.GetById(id);
            return _mapper.Map<PortletContainerDto>(entity);
        }

        public void ResizeAttachedPortlets(ResizeAttachedPortletsDto resizeAttachedPortletsDto)
        {
            var portletContainer = _portalUnitOfWork.PortletContainerRepository.GetById(resizeAttachedPortletsDto.PortletContainerId);

            // Single throws if either id is not among the container's portlets. Only these two
            // portlets are resized, and the other sizes are not rebalanced.
            portletContainer.Portlets.Single(x => x.Id == resizeAttachedPortletsDto.Id1).Size = resizeAttachedPortletsDto.Size1;
            portletContainer.Portlets.Single(x => x.Id == resizeAttachedPortletsDto.Id2).Size = resizeAttachedPortletsDto.Size2;

            _portalUnitOfWork.PortletContainerRepository.Update(portletContainer);
        }

        /// <summary>
        /// Creates a new container on the navigation item and moves the given portlets into it. The
        /// passed DTO's Type is overwritten: Clipboard for more than one id, otherwise Default.
        /// Returns the new container's id.
        /// </summary>
        public int AttachClipboard(List<int> portletIds, PortletContainerDto portletContainerDto, int navigationItemId, ISessionContext sessionContext)
        {
            var containerType = PortletContainerType.Default;
            if (portletIds.Count > 1)
            {
                containerType = PortletContainerType.Clipboard;
            }
            portletContainerDto.Type = containerType;
            var portletContainer = Add(portletContainerDto, navigationItemId);

            // This is a deferred query filtered by id, so the translation loop below runs it again
            // and reads the same portlets after they have moved.
            var copiedPortlet = _portalUnitOfWork.PortletRepository.Get().Where(x => portletIds.Contains(x.Id));

            var targetPc = _portalUnitOfWork.PortletContainerRepository.GetById(portletContainer.Id);

            // The new container holds no portlets yet, so the size is 100 divided by the distinct
            // requested ids: three ids give 33.33… each.
            var size = FindPortletsSize(portletIds, targetPc);

            var containerIds = UpdatePortletsAndGetSourceContainersIds(targetPc.Id, size, copiedPortlet);
            _portalUnitOfWork.Flush();

            foreach (var item in copiedPortlet)
            {
                _portletTranslationService.Update(item);
            }

            // Runs after the move has been flushed, so each source container's portlet count is
            // read with the moved portlets gone.
            UpdateSourceContainers(containerIds);

            return targetPc.Id;
        }

        /// <summary>
        /// Moves portlets into an existing container and resizes every portlet there equally.
        /// Example: the target holds 5 and 6, and the ids are [6, 7]. The distinct set {5, 6, 7}
        /// gives size 33.33… and count 3, so a Default target becomes Clipboard.
        /// </summary>
        public void AttachPortlets(List<int> portletIds, int targetPortletContainerId)
        {
            var targetPc = _portalUnitOfWork.PortletContainerRepository.GetById(targetPortletContainerId);

            // Size and count are worked out before the move, from the target's current portlets
            // plus the requested ids. Duplicates between the two are counted once.
            var size = FindPortletsSize(portletIds, targetPc);
            var count = FindTotalNumberOfPortlets(portletIds, targetPc);

            var copiedPortlets = _portalUnitOfWork.PortletRepository.Get().Where(x => portletIds.Contains(x.Id));

            var containerIds = UpdatePortletsAndGetSourceContainersIds(targetPortletContainerId, size, copiedPortlets);

            UpdateTargetContainerAndHisPortlets(targetPc, size, count);

            foreach (var item in targetPc.Portlets)
            {
                _portletTranslationService.Update(item);
            }

            UpdateSourceContainers(containerIds);
        }

        /// <summary>
        /// Resizes every portlet in the target, including ones that were already there. Only a
        /// Default container is switched to Clipboard. Other types keep their type whatever the
        /// count.
        /// </summary>
        private void UpdateTargetContainerAndHisPortlets(PortletContainer targetPc, decimal size, int count)
        {
            foreach (var item in targetPc.Portlets)
            {
                item.Size = size;
            }

            if (targetPc.Type == PortletContainerType.Default)
            {
                if(count > 1)
                {
                    targetPc.Type = PortletContainerType.Clipboard;
                }
            }

            _portalUnitOfWork.PortletContainerRepository.Update(targetPc);
            _portalUnitOfWork.Flush();
        }

        /// <summary>
        /// Portlets that are null or already in the target are skipped, so they are neither added
        /// twice nor reported as a source. The returned ids can repeat when several portlets came
        /// from one container, and UpdateSourceContainers removes the duplicates.
        /// </summary>
        private IEnumerable<int> UpdatePortletsAndGetSourceContainersIds(int targetPortletContainerId, decimal size, IEnumerable<Portlet> portlets)
        {
            var containerIds = new List<int>();
            var targetPortletContainer = _portalUnitOfWork.PortletContainerRepository.GetById(targetPortletContainerId);

            foreach (var portlet in portlets)
            {
                if (portlet == null || portlet.PortletContainerId == targetPortletContainerId)
                {
                    continue;
                }

                containerIds.Add(portlet.PortletContainerId);
                portlet.PortletContainerId = targetPortletContainerId;
                portlet.Size = size;
                targetPortletContainer.Portlets.Add(portlet);
            }

            _portalUnitOfWork.PortletContainerRepository.Update(targetPortletContainer);
            _portalUnitOfWork.Flush();

            return containerIds;
        }

        /// <summary>
        /// Returns 100 divided by the number of distinct ids across the container's portlets and
        /// the given ids. When both are empty it returns 100 rather than dividing by zero.
        /// </summary>
        private decimal FindPortletsSize(IEnumerable<int> portletIds, PortletContainer targetPc)
        {
            var unique = targetPc.Portlets.Select(x => x.Id).ToList();
            unique.AddRange(portletIds);

            if (unique.Count > 0)
            {
                return (decimal) 100 / unique.Distinct().Count();
            }
            else
            {
                return 100;
            }
        }

        /// <summary>
        /// Uses the same distinct counting as FindPortletsSize, so the size and the Clipboard
        /// decision agree on how many portlets there are.
        /// </summary>
        private int FindTotalNumberOfPortlets(IEnumerable<int> portletIds, PortletContainer targetPc)
        {
            var unique = targetPc.Portlets.Select(x => x.Id).ToList();
            unique.AddRange(portletIds);
            return unique.Distinct().Count();
        }

        /// <summary>
        /// Each distinct source container is loaded again. An empty one goes through Delete, which
        /// also removes its translations. One with a single portlet becomes Default, and one with
        /// more keeps its type.
        /// </summary>
        private void UpdateSourceContainers(IEnumerable<int> containerIds)
        {
            foreach (var id in containerIds.Distinct())
            {
                var container = _portalUnitOfWork.PortletContainerRepository.GetById(id);
                var portlets = container.Portlets.Count;
                if (portlets <= 0)
                {
                    Delete(container.Id);
                    continue;
                }

                if (portlets == 1)
                {
                    container.Type = PortletContainerType.Default;
                    _portalUnitOfWork.PortletContainerRepository.Update(container);
                }
            }
        }

        public void AlignPortletsInContainer(int portletContainerId)
        {
            var targetPc = _portalUnitOfWork.PortletContainerRepository.GetById(portletContainerId);

            // Every portlet gets an equal share: four portlets give 25 each. With no portlets, the
            // decimal division throws DivideByZeroException.
            var portletSize = 100 / (decimal)targetPc.Portlets.Count;

            foreach (var portlet in targetPc.Portlets)
            {
                portlet.Size = portletSize;
            }
        }

        /// <summary>
        /// Creates a container from the copied-container data under its NavigationItemId and copies
        /// the original portlets into it. The originals stay where they were.
        /// </summary>
        public PortletContainerDto CopyPortletsToContainer(List<int> originalPortletIds, CopiedPortletContainerDto copiedPortletContainer)
        {
            var portletContainerDto = _mapper.Map<PortletContainerDto>(copiedPortletContainer);

            var portletContainerId = Add(portletContainerDto, portletContainerDto.NavigationItemId);

            CopyPortlets(originalPortletIds, portletContainerId.Id);

            // The stored entity is read again after copying. This entity, not the DTO returned by
            // Add, is resized, flushed and mapped for the result.
            var copiedContainer = _portalUnitOfWork.PortletContainerRepository.GetById(portletContainerId.Id);

            UpdateCopiedPortletsSizeAndTranslationService(copiedContainer);

            _portalUnitOfWork.Flush();

            portletContainerDto = _mapper.Map<PortletContainerDto>(copiedContainer);
       
            return portletContainerDto;
        }

        /// <summary>
        /// The ids passed in are the container's own, so the size is 100 divided by its distinct
        /// portlet count: two copies give 50. Sizes change only for types other than Default and
        /// StaticContent, but every portlet's translations are updated.
        /// </summary>
        private void UpdateCopiedPortletsSizeAndTranslationService(PortletContainer copiedContainer)
        {
            var portletIds = copiedContainer.Portlets.Select(portlet => portlet.Id).ToList();
            var size = FindPortletsSize(portletIds, copiedContainer);

            foreach (var portlet in copiedContainer.Portlets)
            {
                if (copiedContainer.Type != PortletContainerType.Default && copiedContainer.Type != PortletContainerType.StaticContent)
                {
                    portlet.Size = size;
                }

                _portletTranslationService.Update(portlet);
            }
        }

        private void CopyPortlets(List<int> originalPortletIds, int newContainerId)
        {
            // Originals are looked up by id, and ids with no matching portlet are simply not
            // copied. Each match is mapped to a DTO and passed to CopyTo with the new container's
            // id.
            foreach (var item in _portalUnitOfWork.PortletRepository.Get().Where(x => originalPortletIds.Contains(x.Id)))
            {
                var model = _mapper.Map<PortletDto>(item);

                _portletService.CopyTo(model, newContainerId);
            }
        }
    }
}
