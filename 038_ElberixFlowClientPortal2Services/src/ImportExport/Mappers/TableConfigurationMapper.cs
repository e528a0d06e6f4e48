/*
 * Points the drag target of imported Table portlets at the new id of the portlet it referred to in
 * the source. ApplyDraggableMappers loads every portlet whose id is a new id in the shared import
 * mapper. Portlets of other types are deserialized and returned unchanged, without an Update. For
 * Table portlets it builds a fresh drag configuration, serializes it back and updates the row. The
 * import mapper must already hold the portlet id pairs for any portlet to be selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Plugins.Common;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;
using Elberix.Flow.Client.Portal2.Plugins.Table;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Mappers
{
    /// <summary>Legacy/Old Table configuration mapper.</summary>
    public class TableConfigurationMapper : ITableConfigurationMapper
    {
        /// <summary>Portal unit of work.</summary>
        private readonly IPortalUnitOfWork portalUnitOfWork;

        /// <summary>Plugin Package Service.</summary>
        private readonly IPluginPackageService pluginPackageService;

        /// <summary>Import Mapper.</summary>
        private readonly IImportMapper importMapper;

        /// <summary>Initializes a new instance of the <see cref="TableConfigurationMapper"/> class.</summary>
        /// <param name="portalUnitOfWork">Portal unit of work.</param>
        /// <param name="pluginPackageService">Plugin package service.</param>
        /// <param name="importMapper">Import mapper.</param>
        public TableConfigurationMapper(IPortalUnitOfWork portalUnitOfWork, IPluginPackageService pluginPackageService, IImportMapper importMapper)
        {
            // Each dependency is required; a null one throws ArgumentNullException at
            // construction.
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
            this.pluginPackageService = pluginPackageService ?? throw new ArgumentNullException(nameof(pluginPackageService));
            this.importMapper = importMapper ?? throw new ArgumentNullException(nameof(importMapper));
        }

        /// <summary>Apply Legacy Table configuration mapping.</summary>
        /// <returns>List of configuration.</returns>
        public IList<IPluginConfiguration> ApplyDraggableMappers()
        {
            List<IPluginConfiguration> mappedConfigs = new();
            List<int> listOfPortletsToCheck = this.importMapper.PortletNewIds.ToList();
            foreach (var portlet in this.portalUnitOfWork.PortletRepository.Get().Where(x => listOfPortletsToCheck.Contains(x.Id)).ToList())
            {
                var plugin = this.pluginPackageService.GetPluginPackageByCode(portlet.PortletType);
                // The type code is compared as an exact, case-sensitive string.
                if (portlet.PortletType != "Table")
                {
                    mappedConfigs.Add(plugin.DeserializeConfigurationObject(portlet.Configuration));
                    continue;
                }

                var config = plugin.DeserializeConfigurationObject(portlet.Configuration) as TableConfiguration;

                // The drag configuration starts from a new TableDraggable, so when the source had
                // no target its Draggable flag is not carried over either.
                var newDragConfig = new TableDraggable();
                if (config.DraggableConfiguration.Target.HasValue)
                {
                    // Target holds an old id, and the reverse lookup returns the first new id
                    // mapped to it. Example: with 120→7 stored, a Target of 7 becomes 120.
                    int? target = this.importMapper.GetPortletNewIdValue(config.DraggableConfiguration.Target.Value);
                    if (target.HasValue)
                    {
                        newDragConfig.Target = target.Value;
                    }

                    // Draggable is copied whenever a target existed, even when no new id was found
                    // and Target keeps the fresh object's default.
                    newDragConfig.Draggable = config.DraggableConfiguration.Draggable;
                }

                config.DraggableConfiguration = newDragConfig;
                // The configuration is serialized before Update so the stored row holds the
                // rewritten drag settings.
                portlet.Configuration = plugin.SerializeConfigurationObject(config);
                this.portalUnitOfWork.PortletRepository.Update(portlet);
                mappedConfigs.Add(config);
            }

            return mappedConfigs;
        }
    }
}
