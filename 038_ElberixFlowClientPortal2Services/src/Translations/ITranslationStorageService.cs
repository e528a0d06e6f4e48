/*
 * Contract for stored translations. It covers creating, updating and deleting entries by key, and
 * setting per-language values by id. It also synchronizes with a session context and reads
 * language dictionaries or pages of translations.
 */
using System;
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Dto.Translations;
using Elberix.Flow.Client.Portal2.DAL.Enums;
using Elberix.Flow.Client.Portal2.Misc;

namespace Elberix.Flow.Client.Portal2.Services.Translations
{
    public interface ITranslationStorageService
    {
        void Create(string key, string originalValue, TranslationType translationType, Context context);
        void Update(string key, string originalValue, Context context);
        /// <summary>
        /// Takes both the previous and the current key, so a single call can carry a key change
        /// together with the new original value.
        /// </summary>
        void UpdateOrCreate(string previousKey, string currentKey, string originalValue, TranslationType translationType, Context context);
        void Update(Guid id, IEnumerable<TranslationValueDto> translationValues);
        void Delete(string key);
        void Synchronize(ISessionContext sessionContext);
        /// <summary>
        /// Returns a read-only map from string to string for the given language.
        /// </summary>
        IReadOnlyDictionary<string, string> Get(string language);
        IReadOnlyDictionary<string, string> GetPortletTranslationsById(int portletId, string language);
        /// <summary>
        /// Skip and take are nullable, so paging bounds are optional in the signature. Filter text,
        /// operator, sort order, language, translation type and column filter all travel in the
        /// same call.
        /// </summary>
        PaginableDataSourceExecutionResultDto GetPaginableTranslations(int? skip, int? take, string filterText, SearchOperator searchOperator, SortOrder sortOrder, string language, TranslationType translationType, string columnsFilter);
    }
}
