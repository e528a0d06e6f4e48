/*
 * Creates one portlet entity from exported data under a given container and rewrites its plugin
 * configuration so its references point at already imported items. Add copies the plain fields and
 * builds a unique identifier from the title. It looks up the plugin package by portlet type and
 * deserializes the exported configuration. Workflow, connector and list-of-value references are
 * swapped through the mappings held by the mapper services, and the result is serialized back
 * before the portlet is saved. It then records the pair of new and exported Ids and adds
 * translations.
 */
using System;
using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Mappers;
using Elberix.Flow.Client.Portal2.Services.Translations;
using Elberix.Flow.Client.Portal2.Services.UniqueIdStrategy;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Import;

public class PortletImportService : IImportService<PortletExportDto, Portlet>
{
    #region Private readonly fields

    private readonly IListOfValueMapper listOfValueMapper;
    private readonly ITranslationService<Portlet> translationService;
    private readonly IDatasourceImportMapper datasourceImportMapper;
    private readonly IImportMapper importMapper;
    private readonly IPluginPackageService pluginPackageService;
    private readonly IUniqueIdentifierProvider uniqueIdentifierProvider;
    private readonly IPortalUnitOfWork portalUnitOfWork;

    #endregion

    #region Ctor

    public PortletImportService(IPortalUnitOfWork portalUnitOfWork, IUniqueIdentifierProvider uniqueIdentifierProvider,
        IPluginPackageService pluginPackageService, IDatasourceImportMapper datasourceImportMapper,
        IListOfValueMapper listOfValueMapper, ITranslationService<Portlet> translationService, 
        IImportMapper importMapper, PortletUniqueIdentifierService portletUniqueIdentifierService)
    {
        this.listOfValueMapper = listOfValueMapper ?? throw new ArgumentNullException(nameof(listOfValueMapper));
        this.translationService = translationService ?? throw new ArgumentNullException(nameof(translationService));
        this.datasourceImportMapper = datasourceImportMapper ?? throw new ArgumentNullException(nameof(datasourceImportMapper));
        this.importMapper = importMapper ?? throw new ArgumentNullException(nameof(importMapper));
        this.pluginPackageService = pluginPackageService ?? throw new ArgumentNullException(nameof(pluginPackageService));
        this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
        
        // The shared provider is given the portlet identifier strategy once, here, so every
        // CreateUniqueIdentifier call made by Add uses that strategy.
        this.uniqueIdentifierProvider = uniqueIdentifierProvider ?? throw new ArgumentNullException(nameof(uniqueIdentifierProvider));
        this.uniqueIdentifierProvider.SetUniqueIdentifierProvider(portletUniqueIdentifierService);
    }

    #endregion

    #region Public methods

    public Portlet? Add(PortletExportDto portletExportDto, int? parentId = null, int orderId = 0)
    {
        // Returns null without creating anything when no parent container Id is given.
        if (!parentId.HasValue)
        {
            return null;
        }

        var portlet = new Portlet
        {
            OrderId = orderId,
            Size = portletExportDto.Size,
            Title = portletExportDto.Title,
            HeaderColor = portletExportDto.HeaderColor,
            HeaderTextColor = portletExportDto.HeaderTextColor,
            PortletType = portletExportDto.PortletType,
            UniqueIdentifier = this.uniqueIdentifierProvider.CreateUniqueIdentifier(portletExportDto.Title, string.Empty),
            PortletContainerId = parentId.Value,
            PortletState = portletExportDto.PortletState
        };


        // The portlet type doubles as the plugin package code, so the package chosen here decides
        // how the configuration text is read and written.
        var pluginPackage = this.pluginPackageService.GetPluginPackageByCode(portletExportDto.PortletType);
        IPluginConfiguration? pluginConfigurationObject = pluginPackage.DeserializeConfigurationObject(portletExportDto.Configuration);

        // The three mappings are read as they stand at the moment of this call. Only references
        // already recorded in them by then can be rewritten.
        pluginPackage.SetAssociatedWorkflows(pluginConfigurationObject, this.datasourceImportMapper.WorkflowMapping);
        pluginPackage.SetAssociatedConnectors(pluginConfigurationObject, this.datasourceImportMapper.ConnectorMapping);
        pluginPackage.SetAssociatedListOfValues(pluginConfigurationObject, this.listOfValueMapper.ListOfValueMapping);

        // The stored configuration is the re-serialized object, not the exported text, so the
        // rewritten references are what gets saved.
        portlet.Configuration = pluginPackage.SerializeConfigurationObject(pluginConfigurationObject);

        this.portalUnitOfWork.PortletRepository.Add(portlet);

        // The pair of new and exported Ids goes into the same import mapper that holds the
        // container Id pairs.
        this.importMapper.AddPortletIdMapper(portlet.Id, portletExportDto.Id);

        this.translationService.Add(portlet);

        return portlet;
    }
    #endregion
}
