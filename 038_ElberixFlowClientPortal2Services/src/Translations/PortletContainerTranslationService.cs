using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.DAL.Enums;
using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Dto.Exceptions;
using Elberix.Flow.Client.Portal2.Dto.Translations;
using Elberix.Flow.Client.Portal2.Plugins.Common;
using System;
using System.Linq;

namespace Elberix.Flow.Client.Portal2.Services.Translations
{
    /// <summary>
    /// Translation service for navigation container.
    /// </summary>
    public class PortletContainerTranslationService : ITranslationService<PortletContainer>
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
        /// The portlet container context builder
        /// </summary>
        private readonly IContextBuilder<PortletContainer> portletContainerContextBuilder;

        /// <summary>
        /// The key prefix.
        /// </summary>
        private const string KeyPrefix = "portletContainer";

        /// <summary>
        /// Initializes a new instance of the <see cref="PortletContainerTranslationService" /> class.
        /// </summary>
        /// <param name="translationStorageService">The translation storage service.</param>
        /// <param name="translationKeyUniqueIdentifierProvider">The translation key unique identifier provider.</param>
        /// <param name="portalUnitOfWork">The portal unit of work.</param>
        /// <param name="portletContainerContextBuilder">The portlet container context builder.</param>
        /// <exception cref="System.ArgumentNullException">
        /// translationStorageService
        /// or
        /// translationKeyUniqueIdentifierProvider
        /// or
        /// portalUnitOfWork
        /// or
        /// portletContainerContextBuilder
        /// </exception>
        public PortletContainerTranslationService(ITranslationStorageService translationStorageService,
            ITranslationKeyUniqueIdentifierProvider translationKeyUniqueIdentifierProvider,
            IPortalUnitOfWork portalUnitOfWork,
            IContextBuilder<PortletContainer> portletContainerContextBuilder)
        {
            this.translationStorageService = translationStorageService ?? throw new ArgumentNullException(nameof(translationStorageService));
            this.translationKeyUniqueIdentifierProvider = translationKeyUniqueIdentifierProvider ?? throw new ArgumentNullException(nameof(translationKeyUniqueIdentifierProvider));
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
            this.portletContainerContextBuilder = portletContainerContextBuilder ?? throw new ArgumentNullException(nameof(portletContainerContextBuilder));
        }

        /// <summary>
        /// Adds the specified portlet container.
        /// </summary>
        /// <param name="element">The portlet container.</param>
        public void Add(PortletContainer element)
        {
            var context = this.portletContainerContextBuilder.Build(element);
            this.translationStorageService.Create
                (this.translationKeyUniqueIdentifierProvider.GetKey(KeyPrefix, element.Id),
                element.Title,
                TranslationType.PortletContainer,
                context);
        }

        /// <summary>
        /// Updates the specified element.
        /// </summary>
        /// <param name="element">The portlet container.</param>
        public void Update(PortletContainer element)
        {
            // The same key is passed as both the lookup key and the stored key, so the entry is
            // found again or created under the same name.
            var translationKey = this.translationKeyUniqueIdentifierProvider.GetKey(KeyPrefix, element.Id);
            // Build throws if the container is not linked to exactly one navigation item, which
            // stops the update before anything is written.
            var context = this.portletContainerContextBuilder.Build(element);

            // Must use UpdateOrCreate, when updating container title through portal configuration page.
            this.translationStorageService.UpdateOrCreate(translationKey,
                translationKey,
                element.Title,
                DAL.Enums.TranslationType.PortletContainer,
                context);

            // portlet container needs to have the new title
            this.portletContainerContextBuilder.Update(element);
        }

        /// <summary>
        /// Every translation linked to this container is removed, including its portlets' entries
        /// if they store the container id.
        /// </summary>
        public void Delete(PortletContainer element)
        {
            var translations = this.portalUnitOfWork.TranslationRepository
                    .Get()
                    .Where(x => x.PortletContainerId == element.Id);

            foreach (var translation in translations)
            {
                this.portalUnitOfWork.TranslationRepository.Delete(translation);
            }

            return;
        }
    }
}
