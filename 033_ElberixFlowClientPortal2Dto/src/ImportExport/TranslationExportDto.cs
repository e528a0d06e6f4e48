/*
 * One translation key together with its values in several languages.
 */
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Dto.ImportExport;

public class TranslationExportDto
{
    public string TranslationKey { get; set; }
    public IList<TranslationValueExportDto> TranslationValues { get; set; }
}
