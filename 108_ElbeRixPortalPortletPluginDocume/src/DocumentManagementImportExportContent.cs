/*
 * Connects the document tree to the portal's import/export feature. Export loads the node tree
 * from INodeService and serializes it to JSON under the content type "DocumentManagement". Import
 * works in the other direction: it parses JSON of that type into a list of NodeViewModelImport
 * trees and passes them to the service to rebuild.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using ElbeRix.Portal.DTO.ImportExport;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.Models;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.Services;
using ElbeRix.Portal.Services.ImportExport;
using Newtonsoft.Json;

namespace ElbeRix.Portal.PortletPlugin.DocumentManagement
{
    public class DocumentManagementImportExportContent : IImportExportContent
    {
        public string Type => "DocumentManagement";
        private readonly INodeService _nodeService;

        public DocumentManagementImportExportContent(INodeService nodeService)
        {
            _nodeService = nodeService;
        }

        public void Import(string moduleName, string moduleData, IEnumerable<ConnectorImportDto> connectors)
        {
            // Data tagged with any other module name is silently ignored, so only content carrying
            // this Type is deserialized.
            if (moduleName == Type)
            {
                var moduleViewModel = JsonConvert.DeserializeObject<List<NodeViewModelImport>>(moduleData);
                _nodeService.ImportTree(moduleViewModel);
            }
        }

        public ContentExportDto Export()
        {
            var contentView = new ContentExportDto{ContentType = Type};
            // ToList loads the whole tree before serialization, so ContentData holds a JSON array
            // of the top-level nodes.
            var moduleViewModel = _nodeService.GetTree().ToList();
            contentView.ContentData = JsonConvert.SerializeObject(moduleViewModel);
            return contentView;
        }
    }
}
