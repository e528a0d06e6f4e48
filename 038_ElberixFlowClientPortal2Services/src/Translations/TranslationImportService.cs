/*
 * Writes imported translation values into existing stored translations from two kinds of input.
 * Data-source rows name the translation directly by its Guid. Exported DTOs are matched by key,
 * after each local navigation-item translation's key has been mapped back to its old id through
 * the key service. Both paths end in translationStorageService.Update with a translation id and a
 * set of language/value pairs, and neither path creates translations.
 */
using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Dto.Translations;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Mappers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Elberix.Flow.Client.Portal2.Services.Translations
{
    public class TranslationImportService : ITranslationImportService
    {
        private readonly ITranslationStorageService translationStorageService;
        private readonly IImportMapper importMapper;
        private readonly ITranslationImportKeyService translationImportKeyService;
        private readonly IPortalUnitOfWork portalUnitOfWork;

        public TranslationImportService(ITranslationStorageService translationStorageService, IPortalUnitOfWork portalUnitOfWork, IImportMapper importMapper, ITranslationImportKeyService translationImportKeyService)
        {
            this.translationStorageService = translationStorageService ?? throw new ArgumentNullException(nameof(translationStorageService));
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
            this.importMapper = importMapper ?? throw new ArgumentNullException(nameof(importMapper));
            this.translationImportKeyService = translationImportKeyService ?? throw new ArgumentNullException(nameof(translationImportKeyService));
        }

        /// <summary>
        /// Each row maps column names to values. "Id" holds the translation Guid, "Default" is
        /// ignored, and every other column is taken as a language. For example, {Id: g, Default:
        /// "Home", en: "Home", de: "Start"} updates g with en=Home and de=Start.
        /// </summary>
        public void Import(DataSourceExecutionResultDto dataSourceExecutionResultDto)
        {
            foreach (var row in dataSourceExecutionResultDto.Rows)
            {
                var id = Guid.Empty;
                var values = new List<TranslationValueDto>();
                foreach (var key in row.Keys)
                {
                    if (key == "Id")
                    {
                        // Guid.Parse throws on text that is not a Guid, which stops the import at
                        // that row after the earlier rows have already been updated.
                        id = Guid.Parse(row[key].ToString());
                    }
                    else if (key != "Default")
                    {
                        values.Add(new TranslationValueDto
                        {
                            Language = key,
                            Value = row[key].ToString()
                        });
                    }
                }

                // A row with no "Id" column keeps Guid.Empty and is skipped without an update.
                if (id != Guid.Empty)
                {
                    translationStorageService.Update(id, values);
                }
            }
        }

        public void Import(IEnumerable<TranslationExportDto> translationExportDtos)
        {
            if (translationExportDtos == null)
            {
                return;
            }

            // For now we only consider Navigation items.
            var translationsInScope = importMapper.NavigationItemNewIds.Select(x => (int?)x).ToList();

            // Only translations attached to navigation items created by this import are loaded,
            // and ToList fixes the set before the updates run.
            var translations =
                portalUnitOfWork.TranslationRepository.Get()
                    .Where(x => translationsInScope.Contains(x.NavigationItemId))
                    .ToList();

            // The export is materialized once because it is searched again for every stored
            // translation.
            var translationExportDtoList = translationExportDtos.ToList();
            foreach (var translation in translations)
            {
                var translationOldKey = translationImportKeyService.UpdateTranslationKey(translation);
                // A null or blank result means the key could not be mapped back to an exported id,
                // so the translation is left unchanged.
                if (!string.IsNullOrWhiteSpace(translationOldKey))
                {
                    // SingleOrDefault throws if two export entries share the same key, and it
                    // returns null when no entry matches, in which case the translation is left as
                    // it is.
                    var exportDto = translationExportDtoList.SingleOrDefault(x => x.TranslationKey == translationOldKey);
                    if (exportDto != null)
                    {
                        translationStorageService.Update(translation.Id,
                            exportDto.TranslationValues.Select(
                                translationValueExportDto =>
                                    new TranslationValueDto
                                    {
                                        Language = translationValueExportDto.Language,
                                        Value = translationValueExportDto.Value
                                    }));
                    }
                }
            }
        }
    }
}
