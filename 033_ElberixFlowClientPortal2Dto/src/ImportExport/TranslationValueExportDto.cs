/*
 * One language's value for a translation key.
 */
namespace Elberix.Flow.Client.Portal2.Dto.ImportExport;

public class TranslationValueExportDto
{
    public string Language { get; set; }
    public string Value { get; set; }
}
