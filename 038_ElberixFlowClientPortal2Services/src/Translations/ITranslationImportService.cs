/*
 * Two import entry points: one takes a data source execution result, the other a sequence of
 * exported translation records.
 */
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;

namespace Elberix.Flow.Client.Portal2.Services.Translations
{
    public interface ITranslationImportService
    {
        void Import(DataSourceExecutionResultDto dataSourceExecutionResultDto);
        void Import(IEnumerable<TranslationExportDto> translationExportDtos);
    }
}
