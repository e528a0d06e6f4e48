using Elberix.Flow.Client.Portal2.DAL.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Elberix.Flow.Client.Portal2.Services.Translations
{
    /// <inheritdoc cref="ITranslationStorageLanguageProvider" />
    public class TranslationStorageLanguageProvider : ITranslationStorageLanguageProvider
    {
        private readonly IPortalUnitOfWork portalUnitOfWork;
        private readonly IFlowServerLanguageProvider flowServerLanguageProvider;

        /// <summary>
        /// Creates an instance of the TranslationStorageLanguageProvider
        /// </summary>
        /// <param name="portalUnitOfWork">The unit of work that the provider will use.</param>
        /// <param name="flowServerLanguageProvider">The provider that gets the languages from the server</param>
        public TranslationStorageLanguageProvider(IPortalUnitOfWork portalUnitOfWork, IFlowServerLanguageProvider flowServerLanguageProvider)
        {
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
            this.flowServerLanguageProvider = flowServerLanguageProvider ?? throw new ArgumentNullException(nameof(flowServerLanguageProvider));
        }

        /// <inheritdoc />
        public IEnumerable<string> Get()
        {
            // Materialised with ToList so the count check and the returned list come from one
            // database read.
            var languagesInTranslationTables = portalUnitOfWork.TranslationValueRepository.Get()
                .Select(x => x.Language)
                .Distinct()
                .ToList();

            // Stored languages take precedence; the server is asked only when no translation value
            // exists, e.g. on an empty store.
            if (languagesInTranslationTables.Count != 0) return languagesInTranslationTables;

            // Whatever the server provider returns is passed through unchanged, including an empty
            // sequence.
            return flowServerLanguageProvider.Get();
        }
    }
}
