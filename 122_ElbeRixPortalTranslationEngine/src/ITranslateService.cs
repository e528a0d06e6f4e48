/*
 * Declares per-element translation operations over a DTO type T. It also covers ensuring
 * translations for all elements or one element's children, and importing DTOs with a code mapping.
 */
using System.Collections.Generic;
using ElbeRix.Portal.DTO.ImportExport;

namespace ElbeRix.Portal.TranslationEngine
{
    public interface ITranslateService<in T>
    {
        void Add(int id, T elementDto);

        void Update(int id, T elementDto);

        void Delete(int id);

        void EnsureTranslations();

        void EnsureChildTranslations(int id);

        void ImportTranslations(int elementId, Dictionary<string, string> codeMapping, IEnumerable<TranslationDto> translations);
    }
}
