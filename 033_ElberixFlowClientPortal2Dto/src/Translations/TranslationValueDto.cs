/*
 * One translated value together with its language.
 */
namespace Elberix.Flow.Client.Portal2.Dto.Translations;

public class TranslationValueDto
{
    public string Language { get; set; }
    public string Value { get; set; }
}
