/*
 * Stores translatable texts keyed by a string. Each Translation carries its original text, its
 * type, the navigation item, portlet container and portlet it belongs to, and one TranslationValue
 * per language. Create seeds an empty value for every language the storage provider lists.
 * Synchronize adds value rows for languages that the flow server reports but storage lacks. Writes
 * go through the unit of work's repository, while the two dictionary reads use raw SQL on the
 * session. GetPaginableTranslations filters, sorts, counts and pages the entities, then flattens
 * them into header and row DTOs for a grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.DAL.Enums;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Dto.Translations;
using Elberix.Flow.Client.Portal2.Misc;

namespace Elberix.Flow.Client.Portal2.Services.Translations
{
	public class TranslationStorageService : ITranslationStorageService
	{
		private readonly IPortalUnitOfWork portalUnitOfWork;
		private readonly ITranslationStorageLanguageProvider translationStorageLanguageProvider;
		private readonly IFlowServerLanguageProvider flowServerLanguageProvider;
		private readonly ITranslationSearchOperatorService translationSearchOperatorService;

		public TranslationStorageService(IPortalUnitOfWork portalUnitOfWork, ITranslationStorageLanguageProvider translationStorageLanguageProvider,
			IFlowServerLanguageProvider flowServerLanguageProvider, ITranslationSearchOperatorService translationSearchOperatorService)
		{
			this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
			this.translationStorageLanguageProvider = translationStorageLanguageProvider ?? throw new ArgumentNullException(nameof(translationStorageLanguageProvider));
			this.flowServerLanguageProvider = flowServerLanguageProvider ?? throw new ArgumentNullException(nameof(flowServerLanguageProvider));
			this.translationSearchOperatorService = translationSearchOperatorService ?? throw new ArgumentNullException(nameof(translationSearchOperatorService));
		}

		public void Create(string key, string originalValue, TranslationType translationType, Context context)
		{
			// Null or empty source text is ignored and creates no row; Update has the same guard.
			if (string.IsNullOrEmpty(originalValue))
			{
				return;
			}

			// An existing key is left as it is, not overwritten; SingleOrDefault throws if the key
			// is stored more than once.
			var existing = portalUnitOfWork.TranslationRepository.Get()
				.SingleOrDefault(x => x.TranslationKey.Equals(key));

			if (existing != null)
			{
				return;
			}

			// context is read without a null check here, so callers must pass one. In Update, a
			// null context just skips the change.
			var translation = new Translation
			{
				TranslationKey = key,
				OriginalValue = originalValue,
				TranslationType = translationType,
				NavigationItemTitle = context.NavigationItemTitle,
				NavigationItemId = context.NavigationItemId,
				PortletContainerTitle = context.PortletContainerTitle,
				PortletContainerId = context.PortletContainerId,
				PortletTitle = context.PortletTitle,
				PortletId = context.PortletId,
				TranslationValues = new List<TranslationValue>()
			};

			// For example, storage languages en and de give two TranslationValue rows, each with
			// an empty Value; they are filled later through Update(Guid, ...).
			foreach (var language in translationStorageLanguageProvider.Get().ToList())
			{
				translation.TranslationValues.Add(new TranslationValue
				{
					Language = language,
					Value = string.Empty
				});
			}
			
			portalUnitOfWork.TranslationRepository.Add(translation);
		}

		public void Update(string key, string originalValue, Context context)
		{
			if (string.IsNullOrEmpty(originalValue))
			{
				return;
			}

			var translation = portalUnitOfWork.TranslationRepository.Get().SingleOrDefault(x => x.TranslationKey.Equals(key));
			// Nothing changes when the key is missing or context is null, and the translation type
			// is never touched here.
			if (translation != null && context != null)
			{
				translation.OriginalValue = originalValue;
				translation.NavigationItemTitle = context.NavigationItemTitle;
				translation.NavigationItemId = context.NavigationItemId;
				
				translation.PortletContainerTitle = context.PortletContainerTitle;
				translation.PortletContainerId = context.PortletContainerId;
				translation.PortletTitle = context.PortletTitle;
				translation.PortletId = context.PortletId;
				
				portalUnitOfWork.TranslationRepository.Update(translation);
			}
		}

		public void UpdateOrCreate(string previousKey, string currentKey, string originalValue, TranslationType translationType ,Context context)
		{
			// Moves the entry from previousKey to currentKey and refreshes its text and context.
			// This branch has no empty-text guard and does not look up currentKey.
			var existing = portalUnitOfWork.TranslationRepository.Get()
				.SingleOrDefault(x => x.TranslationKey.Equals(previousKey));

			if (existing != null)
			{
				existing.OriginalValue = originalValue;
				existing.TranslationKey = currentKey;
				existing.NavigationItemTitle = context.NavigationItemTitle;
				existing.NavigationItemId = context.NavigationItemId;
				existing.PortletContainerTitle = context.PortletContainerTitle;
				existing.PortletContainerId = context.PortletContainerId;
				existing.PortletTitle = context.PortletTitle;
				existing.PortletId = context.PortletId;
				portalUnitOfWork.TranslationRepository.Update(existing);
			}
			else
			{
				// Falls back to Create with the new key, which still skips empty text and existing
				// keys: if previousKey a is missing and currentKey b is stored, nothing changes.
				Create(currentKey, originalValue, translationType, context);
			}
		}

		public void Update(Guid id, IEnumerable<TranslationValueDto> translationValues)
		{
			var translation = portalUnitOfWork.TranslationRepository.Get().SingleOrDefault(x => x.Id == id);

			if (translation == null)
			{
				return;
			}

			foreach (var translationValueDto in translationValues)
			{
				// Only languages that already have a value on this translation are set; DTOs for
				// any other language are ignored rather than added.
				var translationValue = translation.TranslationValues.SingleOrDefault(x => x.Language.Equals(translationValueDto.Language));
				if (translationValue != null)
				{
					translationValue.Value = translationValueDto.Value;
				}
			}
			
			portalUnitOfWork.TranslationRepository.Update(translation);
		}

		public void Delete(string key)
		{
			var translation = portalUnitOfWork.TranslationRepository.Get().SingleOrDefault(x => x.TranslationKey.Equals(key));
			if (translation != null)
			{
				portalUnitOfWork.TranslationRepository.Delete(translation);
			}
		}

		public void Synchronize(ISessionContext sessionContext)
		{
			// Example: storage languages en and de with server languages en and fr leave only fr
			// after ExceptWith. One insert then gives every existing translation an fr row,
			// setting only Language and TranslationId.
			var portalTranslationLanguages = new HashSet<string>(translationStorageLanguageProvider.Get());
			var flowServerLanguages = new HashSet<string>(flowServerLanguageProvider.Get());
			flowServerLanguages.ExceptWith(portalTranslationLanguages);

			foreach (var language in flowServerLanguages)
			{
				portalUnitOfWork.GetSession()
					.CreateSQLQuery("INSERT INTO TranslationValue (Language,TranslationId) SELECT :lang,t.Id FROM Translation t")
					.SetParameter("lang", language)
					.ExecuteUpdate();
			}
		}

		public IReadOnlyDictionary<string, string> Get(string language)
		{
			// Empty values are excluded, and a NULL Value also fails the != comparison in SQL, so
			// only filled-in texts are mapped from key to value. ToDictionary throws if a key
			// comes back twice.
			var obj = portalUnitOfWork.GetSession()
				.CreateSQLQuery(
					"select t.TranslationKey 'TranslationKey',tv.Value 'Value' from Translation t join TranslationValue tv where t.Id = tv.TranslationId and tv.Language = :lang and tv.Value != ''")
				.SetParameter("lang", language);

			return obj.List().Cast<object[]>()
				.ToDictionary(
					obj => obj[0].ToString(),
					obj => obj[1].ToString());
		}

		public IReadOnlyDictionary<string, string> GetPortletTranslationsById(int portletId, string language)
		{
			// Same query as Get, narrowed to the translations attached to one portlet.
			var obj = portalUnitOfWork.GetSession()
				.CreateSQLQuery(
					"select t.TranslationKey 'TranslationKey',tv.Value 'Value' from Translation t join TranslationValue tv where t.PortletId =:portletId and t.Id = tv.TranslationId and tv.Language = :lang and tv.Value != ''")
				.SetParameter("lang", language)
				.SetParameter("portletId", portletId);

			return obj.List().Cast<object[]>()
				.ToDictionary(
					obj => obj[0].ToString(),
					obj => obj[1].ToString());
		}

		public PaginableDataSourceExecutionResultDto GetPaginableTranslations(int? skip, int? take, string filterText, SearchOperator searchOperator,
			SortOrder sortOrder, string language, TranslationType translationType, string columnsFilter)
		{
			var translations = portalUnitOfWork.TranslationRepository.Get();

			if (!string.IsNullOrEmpty(filterText))
			{
				// Each operator is delegated to the search service together with the column
				// filter; an unlisted operator falls back to a substring match on the original
				// text.
				switch (searchOperator)
				{
					case SearchOperator.eq:
						translations = translationSearchOperatorService.GetEqualsTranslation(columnsFilter, filterText, translations);
						break;
					case SearchOperator.neq:
						translations = translationSearchOperatorService.GetNotEqualsTranslation(columnsFilter, filterText, translations);
						break;
					case SearchOperator.startswith:
						translations = translationSearchOperatorService.GetStartswithTranslation(columnsFilter, filterText, translations);
						break;
					case SearchOperator.endswith:
						translations = translationSearchOperatorService.GetEndswithsTranslation(columnsFilter, filterText, translations);
						break;
					case SearchOperator.contains:
						translations = translationSearchOperatorService.GetContainsTranslation(columnsFilter, filterText, translations);
						break;
					default:
						translations = translations.Where(x => x.OriginalValue.Contains(filterText));
						break;
				}
			}

			// All means "all types", so no type filter is applied.
			if (translationType != TranslationType.All)
			{
				translations = translations.Where(x => x.TranslationType == translationType);
			}
			
			// Sorting uses the original text only; a sortOrder other than asc or desc keeps the
			// repository order.
			switch (sortOrder)
			{
				case SortOrder.desc:
					translations = translations.OrderByDescending(x => x.OriginalValue);
					break;
				case SortOrder.asc:
					translations = translations.OrderBy(x => x.OriginalValue);

					break;
			}

			// The count is taken after filtering but before paging, so 45 matches with skip 20 and
			// take 10 give Total 45 and ten rows. Paging needs both skip and take; if either is
			// missing, all matches are returned.
			var translationsCount = translations.Count();

			if (skip.HasValue && take.HasValue)
			{
				translations = translations.Skip(skip.Value).Take(take.Value);
			}

			var headers = new List<HeaderDto>()
			{
				new HeaderDto
				{
					ColumnCode = "id", ColumnDescription = "Id"
				},
				new HeaderDto
				{
					ColumnCode = "originalValue", ColumnDescription = "Default"
				},
				new HeaderDto()
				{
					ColumnCode = "navigationItemTitle", ColumnDescription = "Navigation item"
				},
				new HeaderDto()
				{
					ColumnCode = "portletContainerTitle", ColumnDescription = "Portlet container"
				},
				new HeaderDto()
				{
					ColumnCode = "portletTitle", ColumnDescription = "Portlet"
				}
				
			};

			// Starts false and is set true after the first row, so language headers come only from
			// the first translation's values; with no rows, only the five fixed headers remain.
			var isFirstIteration = false;
			var list = new List<RowDto>();
			foreach (var translation in translations)
			{
				var row = new RowDto
				{
					{
						"id", translation.Id
					},
					{
						"originalValue", translation.OriginalValue
					},
					{
						"navigationItemTitle", translation.NavigationItemTitle
					},
					{
						"portletContainerTitle", translation.PortletContainerTitle
					},
					{
						"portletTitle", translation.PortletTitle
					}
				};

				foreach (var translationValue in translation.TranslationValues)
				{
					// A null language puts every language into the row; otherwise only the
					// requested language's value is added, keyed by its code.
					if (language == null || language == translationValue.Language)
					{
						row.Add(translationValue.Language, translationValue.Value);
					}

					// On the first row, this adds a header for each language when language is
					// null, or only for the requested language when it matches.
					if (isFirstIteration == false && language == null || (isFirstIteration == false && language == translationValue.Language))
					{
						headers.Add(new HeaderDto
						{
							ColumnCode = translationValue.Language, ColumnDescription = translationValue.Language
						});
					}
				}

				isFirstIteration = true;
				list.Add(row);
			}

			return new PaginableDataSourceExecutionResultDto
			{
				Total = translationsCount,
				Rows = list,
				Headers = headers
			};
		}
	}
}
