/*
 * Creates, edits, copies, deletes and reads portlets that live inside portlet containers, all
 * through one unit of work. Each write keeps the portlet's translations and its receiver and
 * listener links in step. Add and CopyTo attach the new portlet to its container and flush before
 * registering translations, so later steps work with the stored entity. Unique identifiers come
 * from the provider, which the constructor points at the portlet identifier service.
 * Configurations are stored serialized and are read back through the plugin package that matches
 * the portlet's type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.DAL.Enums;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Plugins;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;
using Elberix.Flow.Client.Portal2.Services.Receivers;
using Elberix.Flow.Client.Portal2.Services.Translations;

namespace Elberix.Flow.Client.Portal2.Services;

public class PortletService : IHierarchicalEntityService<PortletDto>, IPortletService
{
    private readonly IMapper mapper;
    private readonly ITranslationService<PortletContainer> portletContainerTranslationService;  
    private readonly ITranslationService<Portlet> translationService;
    private readonly IUniqueIdentifierProvider uniqueIdentifierProvider;
    private readonly IPluginPackageService pluginPackageService;
    private readonly IPortalUnitOfWork portalUnitOfWork;
    private readonly IReceiverService receiverService;

    public PortletService(
        IMapper mapper,
        IPortalUnitOfWork portalUnitOfWork,
        IPluginPackageService pluginPackageService,
        IUniqueIdentifierProvider uniqueIdentifierProvider,
        ITranslationService<Portlet> translationService,
        ITranslationService<PortletContainer> portletContainerTranslationService,
        PortletUniqueIdentifierService portletUniqueIdentifierService,
        IReceiverService receiverService)
    {
        this.mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
        this.portletContainerTranslationService = portletContainerTranslationService ?? throw new ArgumentNullException(nameof(portletContainerTranslationService));
        // Unlike the other dependencies, a null translation service is not rejected; the field
        // then stays null.
        if (translationService != null) this.translationService = translationService;
        this.uniqueIdentifierProvider = uniqueIdentifierProvider ?? throw new ArgumentNullException(nameof(uniqueIdentifierProvider));
        this.pluginPackageService = pluginPackageService ?? throw new ArgumentNullException(nameof(pluginPackageService));
        this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
        // Hands the provider the portlet-specific counter, so identifiers created by Add and
        // CopyTo are numbered against stored portlet identifiers.
        this.uniqueIdentifierProvider.SetUniqueIdentifierProvider(portletUniqueIdentifierService);
        this.receiverService = receiverService ?? throw new ArgumentNullException(nameof(receiverService));
    }

    public PortletDto Add(PortletDto dto, int? parentId = null)
    {
        // A portlet can only exist inside a container, so a missing parent id throws before
        // anything is read.
        if (!parentId.HasValue) throw new Exception("Cannot add portlet without portlet container");
        var container = portalUnitOfWork.PortletContainerRepository.GetById(parentId.Value);
        
        // New portlets start as Draft with the empty configuration of their plugin type; the
        // identifier is built from the title and the requested identifier.
        var portlet = new Portlet
        {
            Title = dto.Title,
            UniqueIdentifier = uniqueIdentifierProvider.CreateUniqueIdentifier(dto.Title, dto.UniqueIdentifier),
            PortletType = dto.PortletType,
            PortletContainerId = parentId.Value,
            Configuration = pluginPackageService.GetPluginPackageByCode(dto.PortletType).GetEmptyConfigurationObject(),
            PortletState = PortletState.Draft,
        };
        // The portlet is saved by adding it to the container's collection and updating the
        // container, not through the portlet repository.
        container.Portlets.Add(portlet);
        portalUnitOfWork.PortletContainerRepository.Update(container);

        // Flushing first means the translation service and the mapper see the stored portlet,
        // including any Id the store assigned.
        portalUnitOfWork.Flush();

        // The state was set to Draft just above, so this branch always runs in Add.
        if (portlet.PortletState == PortletState.Draft) translationService.Add(portlet);

        return mapper.Map<PortletDto>(portlet);
    }

    public void Update(PortletDto dto)
    {
        // The mapped entity is a fresh object built from the DTO, so every field comes from the
        // caller except Size, which is reloaded below.
        var portlet = mapper.Map<Portlet>(dto);
        // Size is kept from storage, so Update never changes it; only UpdatePositions changes the
        // size.
        portlet.Size = GetOldSize(dto.Id);
        // Translations are refreshed only for published portlets; drafts keep their existing
        // entries.
        if (portlet.PortletState == PortletState.Published) translationService.Update(portlet);
        receiverService.UpdateReceiversForChangedListenersConfiguration(dto);
        portalUnitOfWork.PortletRepository.Update(portlet);
    }

    private decimal? GetOldSize(int id)
    {
        // Projects only Size. The result is null both when no portlet has this id and when the
        // stored size is null.
        var result = portalUnitOfWork.PortletRepository.Get().Where(x => x.Id == id).Select(x => x.Size);
        if (!result.Any()) return null;
        return result.First();
    }

    public void Delete(int id)
    {
        var portlet = portalUnitOfWork.PortletRepository.GetById(id);
        var container = portalUnitOfWork.PortletContainerRepository.GetById(portlet.PortletContainerId);
        // The DTO is mapped before anything is removed, so the receiver service still sees the
        // portlet's full listener and emitter data.
        var portletDto = mapper.Map<PortletDto>(portlet);
        receiverService.DeleteListenerFromReceivers(portletDto);
        receiverService.DeleteReceiverFromEmitters(portletDto);
        translationService.Delete(portlet);
        
        // The portlet is removed from the container's collection as well as deleted, so the Count
        // checks below reflect the remaining portlets.
        container.Portlets.Remove(portlet);
        portalUnitOfWork.PortletRepository.Delete(portlet);
        
        // An emptied container is deleted together with its translations and unlinked from its
        // navigation item.
        if (container.Portlets.Count == 0)
        {
            portletContainerTranslationService.Delete(container);
            portalUnitOfWork.PortletContainerRepository.Delete(container);
            var navigationItem = portalUnitOfWork.NavigationItemRepository.GetById(container.NavigationItemId);
            navigationItem.PortletContainers.Remove(container);
        }
        else
        {
            if (container.Portlets.Count == 1) //if there is only one portlet left, rollback type to Full
            {
                container.Type = PortletContainerType.Full;
            }
            // The container is saved whether or not its type was reset.
            portalUnitOfWork.PortletContainerRepository.Update(container);
        }
    }

    public bool Exists(int? id, string uniqueIdentifier)
    {
        // The comparison ignores case and excludes the given id, so an entity never clashes with
        // itself. For example, with "sales" stored under id 5, Exists(5, "Sales") is false and
        // Exists(7, "Sales") is true.
        return portalUnitOfWork.PortletRepository.Get().Count(x => x.UniqueIdentifier.ToLower() == uniqueIdentifier.ToLower() && x.Id != id) >
               0;
    }

    /// <summary>
    /// Returns the portlets of one container in their order. With roles, they are returned only
    /// when the container's navigation item is linked to a role path that starts with one of them.
    /// </summary>
    public List<PortletDto> GetMany(int parentId, List<string> roles = null)
    {
        var portlets = portalUnitOfWork.PortletRepository.Get().Where(x => x.PortletContainerId == parentId).OrderBy(x => x.OrderId).ToList();
        // The role check is skipped when the container has no portlets; an empty roles list
        // matches no path and so yields an empty result.
        if (roles != null && portlets.Count > 0)
        {
            var navigationItemId = portalUnitOfWork.PortletContainerRepository.GetById(parentId).NavigationItemId;
            var rolePaths = portalUnitOfWork.FlowRoleToNavigationItemRepository.Get().Where(x => x.NavigationItemId == navigationItemId).Select(x => x.RolePath).ToList();
            // The match is a prefix test: the role "Admin" admits the path "Admin/Sales" but not
            // "Sales/Admin".
            if (!rolePaths.Any(path => roles.Any(role => path.StartsWith(role))))
            {
                return new List<PortletDto>();
            }
        }

        return mapper.Map<List<PortletDto>>(portlets);
    }

    public IEnumerable<PortletBaseDto> GetPortletsByPluginCode(IEnumerable<string> pluginCodes)
    {
        // The codes are materialized once so the filter tests membership against a fixed list.
        var codes = pluginCodes.ToList();
        return mapper.Map<List<PortletBaseDto>>(portalUnitOfWork.PortletRepository.Get().Where(x => codes.Contains(x.PortletType)).ToList());
    }

    public PortletDto Get(int id)
    {
        var entity = portalUnitOfWork.PortletRepository.GetById(id);

        return mapper.Map<PortletDto>(entity);
    }

    public void UpdatePositions(PortletDto portletDto)
    {
        var oldPortlet = portalUnitOfWork.PortletRepository.GetById(portletDto.Id);
        // Only the order and size are copied from the DTO; every other stored field stays as it
        // is.
        oldPortlet.OrderId = portletDto.OrderId;
        oldPortlet.Size = portletDto.Size;
        portalUnitOfWork.PortletRepository.Update(oldPortlet);
    }

    public StandardDataSourceConfiguration GetStandardDataSourceConfiguration(int id)
    {
        var portlet = portalUnitOfWork.PortletRepository.GetById(id);

        var package = pluginPackageService.GetPluginPackageByCode(portlet.PortletType);

        var config = package.DeserializeConfigurationObject(portlet.Configuration);

        // The check is against the interface but the cast is to the standard class, so a data
        // source configuration of another class also returns null.
        if (config is IDataSourceConfiguration)
        {
            return config as StandardDataSourceConfiguration;
        }

        return null;
    }

    public IDataSourceConfiguration GetDataSourceConfiguration(int id)
    {
        var portlet = portalUnitOfWork.PortletRepository.GetById(id);

        var package = pluginPackageService.GetPluginPackageByCode(portlet.PortletType);

        var config = package.DeserializeConfigurationObject(portlet.Configuration);

        // The result is null when the plugin's configuration is not a data source configuration.
        return config as IDataSourceConfiguration;
    }

    public PortletDto CopyTo(PortletDto originalPortlet, int? portletContainerId)
    {
        if (!portletContainerId.HasValue) throw new Exception("Cannot add portlet without portlet container");
        var container = portalUnitOfWork.PortletContainerRepository.GetById(portletContainerId.Value);

        // The copy gets a fresh identifier from the title alone, reuses the source's serialized
        // configuration and header colours, and is published at once; order and size are not
        // copied.
        var portlet = new Portlet
        {
            Title = originalPortlet.Title,
            UniqueIdentifier =
                uniqueIdentifierProvider.CreateUniqueIdentifier(originalPortlet.Title, string.Empty),
            PortletType = originalPortlet.PortletType,
            PortletContainerId = portletContainerId.Value,
            Configuration = originalPortlet.Configuration,
            PortletState = PortletState.Published,
            HeaderColor = originalPortlet.HeaderColor,
            HeaderTextColor = originalPortlet.HeaderTextColor
        };
        container.Portlets.Add(portlet);
        portalUnitOfWork.PortletContainerRepository.Update(container);
        portalUnitOfWork.Flush();
        translationService.Add(portlet);
        
        var newPortletDto = mapper.Map<PortletDto>(portlet);
        // Receiver entries for the new id are cleared and then rebuilt from the listeners in the
        // copied configuration, so the copy starts with only its own links.
        receiverService.ClearReceiversConfiguration(newPortletDto.Id);
        receiverService.AddReceiversFromPortletListeners(newPortletDto);
        return newPortletDto;
    }
}
