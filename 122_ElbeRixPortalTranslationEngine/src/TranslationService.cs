/*
 * Reads and writes translation values through the portal unit of work's two repositories:
 * translations keyed by code, and their per-language values. The paged Get and Count share
 * CreatePaginationQuery, which turns the pagination's search entries into filters, so a page and
 * its total apply the same conditions. Update and Save change existing values and then commit;
 * Save never creates missing rows. GetTranslation resolves one code for a language, falling back
 * to English and then to the caller's default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using NHibernate.Linq;
using ElbeRix.Flow.Client;
using ElbeRix.Portal.DAL.Entities.Portal;
using ElbeRix.Portal.DAL.Enums;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.DTO.Translation;
using ElbeRix.Portal.Misc.Extensions;
using ElbeRix.Portal.TranslationEngine.Enums;
using Translation = ElbeRix.Portal.DAL.Entities.Portal.Translation;
using TranslationValue = ElbeRix.Portal.DAL.Entities.Portal.TranslationValue;

namespace ElbeRix.Portal.TranslationEngine
{
    public class TranslationService : ITranslationService
    {
        /// <summary>
        /// Gives access to both translation repositories and to the Commit that persists changes
        /// made through them.
        /// </summary>
        private readonly PortalUnitOfWork portalUnitOfWork;
        private readonly LanguageService languageService;

        public TranslationService(PortalUnitOfWork portalUnitOfWork, LanguageService languageService)
        {
            // Both dependencies are required, so a null one fails at construction rather than on
            // first use.
            if (portalUnitOfWork == null)
            {
                throw new ArgumentNullException(nameof(portalUnitOfWork));
            }

            if (languageService == null)
            {
                throw new ArgumentNullException(nameof(languageService));
            }

            this.portalUnitOfWork = portalUnitOfWork;
            this.languageService = languageService;
        }

        /// <summary>
        /// Returns the non-empty values stored for exactly this language code, with no fallback.
        /// The query is marked cacheable and materialized by ToList before each value is mapped to
        /// its translation's code.
        /// </summary>
        public IEnumerable<TranslationDto> Get(string lang)
        {
            return portalUnitOfWork.TranslationValueRepository
                .Get()
                .Where(x => x.Language == lang && x.Value != "")
                .Cacheable().ToList()
                .Select(t => new TranslationDto
                {
                    Code = t.Translation.Code,
                    Value = t.Value,
                });
        }

        /// <summary>
        /// Builds the filtered query, orders it by the first sort entry only, pages it unless
        /// getAll is set, and projects each value with its translation's code, context and original
        /// text. The result stays a query and runs when enumerated.
        /// </summary>
        public IEnumerable<TranslationDto> Get(PaginationDto pagination, IFlowSession flowSession, bool getAll)
        {
            var query = CreatePaginationQuery(pagination, flowSession);

            // Only Sort[0] is used, and any code other than OriginalValue or Value sorts by
            // Language. With no sort entry, or an order that is neither asc nor desc, no ordering
            // is added.
            if (pagination.Sort != null && pagination.Sort.Count > 0 && pagination.Sort[0].Order == SortOrder.desc)
            {
                if (pagination.Sort[0].Code == "OriginalValue")
                {
                    query = query.OrderByDescending(x => x.Translation.OriginalValue);
                }
                else if (pagination.Sort[0].Code == "Value")
                {
                    query = query.OrderByDescending(x => x.Value);
                }
                else
                {
                    query = query.OrderByDescending(x => x.Language);
                }
            }
            else if (pagination.Sort != null && pagination.Sort.Count > 0 && pagination.Sort[0].Order == SortOrder.asc)
            {
                if (pagination.Sort[0].Code == "OriginalValue")
                {
                    query = query.OrderBy(x => x.Translation.OriginalValue);
                }
                else if (pagination.Sort[0].Code == "Value")
                {
                    query = query.OrderBy(x => x.Value);
                }
                else
                {
                    query = query.OrderBy(x => x.Language);
                }
            }

            // Paging is applied after sorting, so the chosen sort orders the whole result and each
            // page takes its rows from that order.
            if (!getAll)
            {
                query = query.Skip(pagination.Skip)
                    .Take(pagination.Take);
            }

            return query.Select(x => new TranslationDto
            {
                Code = x.Translation.Code,
                Context = x.Translation.Context,
                Id = x.Id,
                Language = x.Language,
                OriginalValue = x.Translation.OriginalValue,
                Value = x.Value
            });
        }

        /// <summary>
        /// Uses the same filters as Get but skips sorting and paging, so it yields the total across
        /// all pages.
        /// </summary>
        public int Count(PaginationDto pagination, IFlowSession flowSession)
        {
            return CreatePaginationQuery(pagination, flowSession).Count();
        }

        /// <summary>
        /// Sets one value by its id and commits immediately.
        /// </summary>
        public void Update(int id, string newValue)
        {
            var translation = portalUnitOfWork.TranslationValueRepository.GetById(id);
            translation.Value = newValue;

            portalUnitOfWork.Commit();
        }

        /// <summary>
        /// For each DTO, looks up the translation by Code and then its value row for lang. The
        /// value is overwritten only when both exist, so unknown codes and languages without a row
        /// are skipped without error. All changes are committed once at the end.
        /// </summary>
        public void Save(string lang, IEnumerable<TranslationDto> translations)
        {
            if (lang == null)
            {
                throw new ArgumentNullException(nameof(lang));
            }

            foreach (var translationDto in translations)
            {
                // Each DTO costs two lookups: one for the translation and one for its value in
                // this language.
                var translation = portalUnitOfWork.TranslationRepository.Get().FirstOrDefault(x => x.Code == translationDto.Code);
                {
                    if (translation != null)
                    {
                        var translationValue = portalUnitOfWork.TranslationValueRepository.Get().FirstOrDefault(x => x.Language == lang &&
                            x.Translation.Id == translation.Id);

                        if (translationValue != null)
                        {
                            translationValue.Value = translationDto.Value;
                            portalUnitOfWork.TranslationValueRepository.Update(translationValue);
                        }
                    }
                }
            }

            portalUnitOfWork.Commit();
        }

        public string GetTranslation(string code, string lang, string defaultValue)
        {
            // lang is lower-cased and trimmed, so "DE " matches "de"; a null lang throws here.
            var language = lang.ToLower().Trim();
            var translation = portalUnitOfWork.TranslationRepository.Get().Cacheable().FirstOrDefault(x => x.Code == code);

            if (translation != null)
            {
                // Keeps only the English row and the requested language's row; both conditions
                // name the same row when language is "en".
                var translations = translation.TranslationValues
                    .Where(x => x.Language == "en" || x.Language == language)
                    .ToList();

                // The requested language wins, and English is used only when there is no row for
                // it. SingleOrDefault throws if a translation has two rows for the same language.
                var translationValue = translations.SingleOrDefault(x => x.Language == language) ?? translations.SingleOrDefault(x => x.Language == "en");

                // Example: with values en "Save" and de "", GetTranslation(code, " DE", "x") finds
                // the empty de row. The call returns "x", not "Save", because the English fallback
                // applies only when no de row exists at all.
                if (translationValue != null && !string.IsNullOrEmpty(translationValue.Value))
                {
                    return translationValue.Value;
                }
                else
                {
                    return defaultValue;
                }
            }
            else
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Reads up to four filters from the search entries by key: Language, ValueType, SearchText
        /// and TranslationType. A missing key or an empty search list means no filter for that key,
        /// and a key listed twice makes Single throw.
        /// </summary>
        private IQueryable<TranslationValue> CreatePaginationQuery(PaginationDto pagination, IFlowSession flowSession)
        {
            var lang =
                !pagination.Search.IsNullOrEmpty() ?
                    pagination.Search.Exists(x => x.Key == "Language") ?
                        pagination.Search.Single(x => x.Key == "Language").Value :
                        string.Empty :
                    string.Empty;

            var valueType =
                !pagination.Search.IsNullOrEmpty() ?
                    pagination.Search.Exists(x => x.Key == "ValueType") ?
                        pagination.Search.Single(x => x.Key == "ValueType").Value :
                        string.Empty :
                    string.Empty;

            var searchText =
                !pagination.Search.IsNullOrEmpty() ?
                    pagination.Search.Exists(x => x.Key == "SearchText") ?
                        pagination.Search.Single(x => x.Key == "SearchText").Value :
                        string.Empty :
                    string.Empty;

            var translationType =
                !pagination.Search.IsNullOrEmpty() ?
                    pagination.Search.Exists(x => x.Key == "TranslationType") ?
                        pagination.Search.Single(x => x.Key == "TranslationType").Value :
                        string.Empty :
                    string.Empty;

            // Only values whose translation has a non-empty original text are ever listed or
            // counted.
            var query = portalUnitOfWork.TranslationValueRepository.Get().Where(x => x.Translation.OriginalValue != null && x.Translation.OriginalValue != "");

            if (!string.IsNullOrEmpty(lang))
            {
                query = query.Where(x => x.Language == lang);
            }
            else
            {
                // Without a Language filter, rows are limited to the language codes the language
                // service reports for this flow session.
                var languageCodes = languageService.GetFlowLanguageCodes(flowSession);
                query = query.Where(x => languageCodes.Contains(x.Language));
            }

            if (!string.IsNullOrEmpty(translationType))
            {
                // The type name is parsed case-insensitively, and an unknown name makes Enum.Parse
                // throw.
                query = query.Where(x => (int)x.Translation.TranslationType == (int)(TranslationType)Enum.Parse(typeof(TranslationType), translationType, true));
            }

            if (!string.IsNullOrEmpty(valueType))
            {
                // Translated keeps rows with a non-empty value; any other parsed value type keeps
                // rows whose value is null or empty.
                query = (TranslationValueType)Enum.Parse(typeof(TranslationValueType), valueType, true) == TranslationValueType.Translated ?
                    query.Where(x => x.Value != null && x.Value != "") :
                    query.Where(x => x.Value == null || x.Value == "");
            }

            if (!string.IsNullOrEmpty(searchText))
            {
                // A row is kept when the search text occurs in its code, value, context or
                // original text; the code comparison lower-cases both sides.
                query = query.Where(
                    x => x.Translation.Code.ToLower().Contains(searchText.ToLower()) ||
                    x.Value.Contains(searchText.ToLower()) ||
                    x.Translation.Context.Contains(searchText.ToLower()) ||
                    x.Translation.OriginalValue.Contains(searchText.ToLower()));
            }

            return query;
        }
    }
}
