using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.DAL.Enums;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Dto.Translations;
using Elberix.Flow.Client.Portal2.Plugins.Common;
using System;
using System.Linq;

namespace Elberix.Flow.Client.Portal2.Services.Translations
{
    /// <summary>
    /// Translation service for navigation item.
    /// </summary>
    public class NavigationItemTranslationService : ITranslationService<NavigationItem>
    {
        /// <summary>
        /// The translation storage service.
        /// </summary>
        private readonly ITranslationStorageService translationStorageService;

        /// <summary>
        /// The translation key unique identifier provider.
        /// </summary>
        private readonly ITranslationKeyUniqueIdentifierProvider translationKeyUniqueIdentifierProvider;

        /// <summary>
        /// The portal unit of work
        /// </summary>
        private readonly IPortalUnitOfWork portalUnitOfWork;

        /// <summary>
        /// The navigation item context builder
        /// </summary>
        private readonly IContextBuilder<NavigationItem> navigationItemContextBuilder;

        /// <summary>
        /// The key prefix.
        /// </summary>
        private const string KeyPrefix = "navigationItem";

        /// <summary>
        /// Initializes a new instance of the <see cref="NavigationItemTranslationService" /> class.
        /// </summary>
        /// <param name="translationStorageService">The translation storage service.</param>
        /// <param name="translationKeyUniqueIdentifierProvider">The translation key unique identifier provider.</param>
        /// <param name="portalUnitOfWork">The portal unit of work.</param>
        /// <param name="navigationItemContextBuilder">The navigation item context builder.</param>
        /// <exception cref="System.ArgumentNullException">
        /// translationStorageService
        /// or
        /// translationKeyUniqueIdentifierProvider
        /// or
        /// portalUnitOfWork
        /// or
        /// navigationItemContextBuilder
        /// </exception>
        public NavigationItemTranslationService(ITranslationStorageService translationStorageService,
            ITranslationKeyUniqueIdentifierProvider translationKeyUniqueIdentifierProvider,
            IPortalUnitOfWork portalUnitOfWork,
            IContextBuilder<NavigationItem> navigationItemContextBuilder)
        {
            this.translationStorageService = translationStorageService ?? throw new ArgumentNullException(nameof(translationStorageService));
            this.translationKeyUniqueIdentifierProvider = translationKeyUniqueIdentifierProvider ?? throw new ArgumentNullException(nameof(translationKeyUniqueIdentifierProvider));
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
            this.navigationItemContextBuilder = navigationItemContextBuilder ?? throw new ArgumentNullException(nameof(navigationItemContextBuilder));
        }

        /// <summary>
        /// Adds the specified navigation item.
        /// </summary>
        /// <param name="element">The navigation item.</param>
        public void Add(NavigationItem element)
        {
            // The context is built before the key is made; for a navigation item this reads no
            // repository.
            var context = this.navigationItemContextBuilder.Build(element);

            // The key is built from the prefix and the item id, so the same item always maps to
            // the same translation key.
            this.translationStorageService.Create
                (this.translationKeyUniqueIdentifierProvider.GetKey(KeyPrefix, element.Id),
                element.Title,
                TranslationType.NavigationItem,
                context);
        }

        /// <summary>
        /// Updates the specified element.
        /// </summary>
        /// <param name="element">The navigator item.</param>
        public void Update(NavigationItem element)
        {
            // A plain Update is used, so an item whose translation was never created is not added
            // here. A null context is passed, which leaves it to the storage service whether the
            // stored context is kept.
            this.translationStorageService.Update
                (this.translationKeyUniqueIdentifierProvider.GetKey(KeyPrefix, element.Id),
                element.Title,
                null);
            // The stored key text is updated first, then the title copies held by every linked
            // translation are refreshed.
            this.navigationItemContextBuilder.Update(element);
        }

        /// <summary>
        /// Deletes the specified element.
        /// </summary>
        /// <param name="element">The navigation item.</param>
        public void Delete(NavigationItem element)
        {
            // All translations linked to this navigation item are removed, not only the one under
            // its own key.
            var translations = this.portalUnitOfWork.TranslationRepository
                    .Get()
                    .Where(x => x.NavigationItemId == element.Id);

            foreach (var translation in translations)
            {
                // The query is deferred and each matching translation is deleted while it is still
                // being enumerated.
                this.portalUnitOfWork.TranslationRepository.Delete(translation);
            }
        }
    }
}
