/*
 * Returns the translation set for a requested language, falling back to the service's Language
 * when none is given. The code is format-checked, then read from the cache. On a miss the
 * translations storage is read and its result is cached, so later requests for that language skip
 * storage.
 */
using System;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using ElbeRix.Flow.Strings;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Requests;
using ElbeRix.Flow.Client.Web.ErrorHandling;
using ElbeRix.Framework.Localization;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Api
{
    public class TranslationStackService : BaseService
    {
        private readonly IWebTranslationsStorage webTranslationsStorage;

        public TranslationStackService( ICacheDataProvider cacheDataProvider, IWebTranslationsStorage webTranslationsStorage ) : base( cacheDataProvider )
        {
            this.webTranslationsStorage = webTranslationsStorage ?? throw new ArgumentNullException( nameof( webTranslationsStorage ) );
        }

        public Translations Post(TranslationRequest translationRequest)
        {
            // Null or empty falls back, so "" with Language de gives the key translations_de.
            var language = string.IsNullOrEmpty(translationRequest.LanguageCode) ? this.Language : translationRequest.LanguageCode;
            
            // validate that the language given from the url is not malicious
            LanguageCodeFormatValidator validator = new LanguageCodeFormatValidator();
            // The check runs before the code reaches the cache key or the storage read.
            if (!validator.IsValid(language))
            {
                throw new ArgumentException("Invalid language code.");
            }
            
            var translationKey = "translations_" + language;
            var translationsGet = cacheDataProvider.GetTranslations(translationKey);
            if (translationsGet != null)
            {
                return translationsGet;
            }

            translationsGet = webTranslationsStorage.Read(language);
            // The result is cached even when null, and a null entry counts as a miss on the next
            // request.
            cacheDataProvider.SetTranslations(translationKey, translationsGet);

            return translationsGet;
        }
    }
}
