/*
 * Lets lists of values take part in import and export. Export maps each LovDto from the service to
 * LovExportDto through AutoMapper's static Mapper and stores the list as JSON under "Lov". Import
 * reverses this for a block named "Lov" and passes the connectors on to the service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Portal.Services.Lov;
using ElbeRix.Portal.DTO.ImportExport;
using ElbeRix.Portal.DTO.Lov;
using Newtonsoft.Json;
using AutoMapper;

namespace ElbeRix.Portal.Services.ImportExport
{
    public class LovModule : IImportExportContent
    {
        private readonly ILovService _lovService;
        public string Type => "Lov";

        public LovModule(ILovService lovService)
        {
            if (lovService == null)
                throw new ArgumentNullException(nameof(lovService));
            _lovService = lovService;
        }

        public void Import(string moduleName, string moduleData, IEnumerable<ConnectorImportDto> connectors)
        {
            // The literal "Lov" equals Type; blocks for any other module name are skipped.
            if (moduleName == "Lov")
            {
                var lovItems = JsonConvert.DeserializeObject<List<LovExportDto>>(moduleData);
                _lovService.Import(lovItems, connectors);
            }
        }

        public ContentExportDto Export()
        {
            // The static Mapper needs a LovDto to LovExportDto map configured before Export runs.
            var exportLovData = new ContentExportDto
            {
                ContentType = "Lov",
                ContentData = JsonConvert.SerializeObject(_lovService.Get().Select(Mapper.Map<LovDto, LovExportDto>).ToList())
            };
            return exportLovData;
        }

    }
}
