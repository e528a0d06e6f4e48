/*
 * Carries translations through import and export. Import parses a block whose module name equals
 * "Translations" into a list of TranslationDto and passes it to the translation service. Export
 * stores the service's export as JSON under the same content type.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Portal.DTO.ImportExport;
using ElbeRix.Portal.TranslationEngine;
using Newtonsoft.Json;

namespace ElbeRix.Portal.Services.ImportExport
{
    public class TranslationsImportExportContent : IImportExportContent
    {
        private readonly ITranslationService _translationService;
        public string Type => "Translations";

        public TranslationsImportExportContent(ITranslationService translationService)
        {
            if (translationService == null)
                throw new ArgumentNullException(nameof(translationService));
            _translationService = translationService;
        }

        public void Import(string moduleName, string moduleData, IEnumerable<ConnectorImportDto> connectors)
        {
            // Blocks for any other module name are ignored, and the connectors argument is never
            // used.
            if (moduleName == Type)
            {
                var lovItems = JsonConvert.DeserializeObject<List<TranslationDto>>(moduleData);
                _translationService.Import(lovItems);
            }
        }

        public ContentExportDto Export()
        {
            var exportTranslData = new ContentExportDto
            {
                ContentType = "Translations",
                ContentData = JsonConvert.SerializeObject(_translationService.Export())
            };
            return exportTranslData;
        }
    }
}
