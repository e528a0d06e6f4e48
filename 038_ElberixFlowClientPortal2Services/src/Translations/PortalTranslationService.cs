using Elberix.Flow.Client.Portal2.DAL.Enums;
using System;
using Elberix.Flow.Client.Portal2.Dto.Translations;

namespace Elberix.Flow.Client.Portal2.Services.Translations
{
    /// <summary>
    /// Portal translation service.
    /// </summary>
    public class PortalTranslationService : ITranslationService<string>
    {
        /// <summary>
        /// The translation storage service.
        /// </summary>
        private readonly ITranslationStorageService translationStorageService;

        /// <summary>
        /// The key prefix.
        /// </summary>
        private const string KeyPrefix = "portal";

        /// <summary>
        /// Initializes a new instance of the <see cref="PortalTranslationService" /> class.
        /// </summary>
        /// <param name="translationStorageService">The translation storage service.</param>
        /// <exception cref="System.ArgumentNullException">translationStorageService</exception>
        public PortalTranslationService(ITranslationStorageService translationStorageService)
        {
            this.translationStorageService = translationStorageService ?? throw new ArgumentNullException(nameof(translationStorageService));
        }

        /// <summary>
        /// Adds the specified title.
        /// </summary>
        /// <param name="title">The title.</param>
        public void Add(string title)
        {
            // The portal title has a single fixed key and an all-null context, so calling Add a
            // second time targets the same key.
            this.translationStorageService.Create
                ("portalTitle",
                title,
                TranslationType.Portal,
                new Context(null, null, null, null, null, null));
        }

        /// <summary>
        /// Updates the specified title.
        /// </summary>
        /// <param name="title">The title.</param>
        public void Update(string title)
        {
            // The fixed key means this always rewrites the one portal title entry.
            this.translationStorageService.Update
                ("portalTitle",
                title,
                new Context(null, null, null, null, null, null));
        }

        public void Delete(string title)
        {
            // The portal title translation is never removed here.
            return;
        }
    }
}
