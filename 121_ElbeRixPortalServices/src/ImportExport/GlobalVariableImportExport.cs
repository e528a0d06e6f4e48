/*
 * Connects global variables to the shared IImportExportContent import and export flow. Import acts
 * only when the module name equals Type, and then hands the JSON list of GlobalVariableDto to the
 * global variable service. Export wraps the service's export as JSON under the same
 * "GlobalVariable" content type.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Portal.DTO.ImportExport;
using Newtonsoft.Json;

namespace ElbeRix.Portal.Services.ImportExport
{
    public class GlobalVariableImportExport : IImportExportContent
    {
        private readonly Services.GlobalVariable.IGlobalVariableService _globalVariableService;
        public string Type => "GlobalVariable";

        public GlobalVariableImportExport(Services.GlobalVariable.IGlobalVariableService globalVariableService)
        {
            if (globalVariableService == null)
                throw new ArgumentNullException(nameof(globalVariableService));
            _globalVariableService = globalVariableService;
        }

        public void Import(string moduleName, string moduleData, IEnumerable<ConnectorImportDto> connectors)
        {
            // Calls for other modules return without doing anything, so each module can be offered
            // every block; the connectors argument is unused here.
            if (moduleName == Type)
            {
                var glbVars = JsonConvert.DeserializeObject<List<GlobalVariableDto>>(moduleData);
                _globalVariableService.Import(glbVars);
            }
        }

        public ContentExportDto Export()
        {
            return new ContentExportDto
            {
                ContentType = "GlobalVariable",
                ContentData = JsonConvert.SerializeObject(_globalVariableService.Export())
            };
        }
    }
}
