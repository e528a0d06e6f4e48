/*
 * Declares translation operations: reading by language or by paged search, counting search
 * results, updating one value by id, saving values for a language, and resolving one code's text
 * with a caller-supplied default.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Client;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.DTO.Translation;

namespace ElbeRix.Portal.TranslationEngine
{
    public interface ITranslationService
    {
        IEnumerable<TranslationDto> Get(string lang);

        IEnumerable<TranslationDto> Get(PaginationDto pagination, IFlowSession flowSession, bool getAll = false);

        int Count(PaginationDto pagination, IFlowSession flowSession);

        void Update(int id, string newValue);

        void Save(string lang, IEnumerable<TranslationDto> translations);

        string GetTranslation(string code, string lang, string defaultValue);
    }
}
