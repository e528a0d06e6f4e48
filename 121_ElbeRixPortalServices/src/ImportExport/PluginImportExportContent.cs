/*
 * Serves plugins for export only. Export serializes the plugin service's ExportPlugins sequence,
 * first turned into a list, as JSON under the "Plugin" content type.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Portal.DTO.ImportExport;
using Newtonsoft.Json;
using System.Linq;

namespace ElbeRix.Portal.Services.ImportExport
{
    public class PluginImportExportContent : IImportExportContent
    {
        private readonly IPluginService _pluginService;

        public string Type => "Plugin";

        public PluginImportExportContent(IPluginService pluginService)
        {
            if (pluginService == null)
                throw new ArgumentNullException(nameof(pluginService));
            _pluginService = pluginService;
        }

        /// <summary>
        /// Import has an empty body, so a "Plugin" block or any other module passed here leaves
        /// nothing changed by this class.
        /// </summary>
        public void Import(string moduleName, string moduleData, IEnumerable<ConnectorImportDto> connectors)
        {
        }

        public ContentExportDto Export()
        {
            var pluginExport = new ContentExportDto
            {
                ContentType = "Plugin",
                ContentData = JsonConvert.SerializeObject(_pluginService.ExportPlugins().ToList()),
            };
            return pluginExport;
        }
    }
}
