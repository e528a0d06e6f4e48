/*
 * Keeps the stored translations of a portlet's title and of the texts inside its plugin
 * configuration in step with the portlet. Add and Update follow the same path. They store the
 * title under a key built from "portlet" and the portlet id. They then resolve the plugin package
 * by portlet type, let it report and rewrite the configuration's translation keys, serialize the
 * rewritten configuration back onto the entity, and store each text under its current key. Update
 * then deletes stored keys under the portlet's base key that the plugin no longer reports, and
 * Delete removes every repository row tied to the portlet id.
 */
using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.DAL.Enums;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Dto.Translations;
using Elberix.Flow.Client.Portal2.Plugins.Common;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Elberix.Flow.Client.Portal2.Services.Translations
{
    public class PortletTranslationService : ITranslationService<Portlet>
    {
        private readonly ITranslationStorageService translationStorageService;
        private readonly IPluginPackageService pluginPackageService;
        private readonly IPortalUnitOfWork portalUnitOfWork;
        private readonly ITranslationKeyUniqueIdentifierProvider translationKeyUniqueIdentifierProvider;
        private readonly IContextBuilder<Portlet> portletContextBuilder;

        /// <summary>
        /// The key provider joins this prefix with the portlet id to form the title key, and
        /// Update's cleanup only looks at stored keys that begin with that key.
        /// </summary>
        private const string KeyPrefix = "portlet";

        public PortletTranslationService(ITranslationStorageService translationStorageService, IPluginPackageService pluginPackageService, IPortalUnitOfWork portalUnitOfWork, ITranslationKeyUniqueIdentifierProvider translationKeyUniqueIdentifierProvider, IContextBuilder<Portlet> portletContextBuilder)
        {
            this.translationStorageService = translationStorageService ?? throw new ArgumentNullException(nameof(translationStorageService));
            this.pluginPackageService = pluginPackageService ?? throw new ArgumentNullException(nameof(pluginPackageService));
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
            this.translationKeyUniqueIdentifierProvider = translationKeyUniqueIdentifierProvider ?? throw new ArgumentNullException(nameof(translationKeyUniqueIdentifierProvider));
            this.portletContextBuilder = portletContextBuilder ?? throw new ArgumentNullException(nameof(portletContextBuilder));
        }

        public void Add(Portlet element)
        {
            var context = portletContextBuilder.Build(element);
            // The title is stored before the configuration is touched, and the same context is
            // reused for every text of this portlet.
            translationStorageService.Create(translationKeyUniqueIdentifierProvider.GetKey(KeyPrefix, element.Id), element.Title, TranslationType.Portlet, context);

            var pluginPackage = pluginPackageService.GetPluginPackageByCode(element.PortletType);
            var configObj = pluginPackage.DeserializeConfigurationObject(element.Configuration);
            // Projecting into DTOs and calling ToList fixes the reported texts once, so the same
            // list drives both the key rewrite below and the storage loop.
            var translations = pluginPackage.GetTranslations(element.Id, configObj).Select(x => new ConfigurationTranslationDto(x.PreviousTranslationKey, x.CurrentTranslationKey, x.Value)).ToList();
            pluginPackage.UpdateTranslationKeysInConfiguration(element.Id, configObj, translations);
            // The rewritten keys are written back onto the entity only, and nothing here saves it,
            // so the caller must persist the portlet for its configuration to match the stored
            // keys.
            element.Configuration = pluginPackage.SerializeConfigurationObject(configObj);

            foreach (var translation in translations)
            {
                translationStorageService.Create(translation.CurrentTranslationKey, translation.Value, TranslationType.Portlet, context);
            }
        }

        public void Update(Portlet element)
        {
            var translationKey = translationKeyUniqueIdentifierProvider.GetKey(KeyPrefix, element.Id);

            var baseTranslationKey = translationKeyUniqueIdentifierProvider.GetKey(KeyPrefix, element.Id);
            var context = portletContextBuilder.Build(element);
            translationStorageService.Update(translationKey, element.Title, context);

            var pluginPackage = pluginPackageService.GetPluginPackageByCode(element.PortletType);
            var configObj = pluginPackage.DeserializeConfigurationObject(element.Configuration);
            var translations = pluginPackage.GetTranslations(element.Id, configObj).Select(x => new ConfigurationTranslationDto(x.PreviousTranslationKey, x.CurrentTranslationKey, x.Value)).ToList();
            pluginPackage.UpdateTranslationKeysInConfiguration(element.Id, configObj, translations);
            element.Configuration = pluginPackage.SerializeConfigurationObject(configObj);

            foreach (var translation in translations)
            {
                // Each text is passed with both its previous and current key, so storage receives
                // the key the text had before this rewrite as well as the new one.
                translationStorageService.UpdateOrCreate(translation.PreviousTranslationKey, translation.CurrentTranslationKey, translation.Value, TranslationType.Portlet, context);
            }

            // This gathers stored keys that extend the title key, and the inequality test keeps
            // the title translation itself out of the deletion set.
            var translationsToCheckForRemoval = new HashSet<string>(portalUnitOfWork.TranslationRepository.Get().Where(x => x.TranslationKey.StartsWith(baseTranslationKey) && x.TranslationKey != baseTranslationKey).Select(x => x.TranslationKey));

            // For example, if storage holds base+"A" and base+"B" and the plugin now reports only
            // base+"A", then base+"B" is left and deleted below.
            translationsToCheckForRemoval.ExceptWith(new HashSet<string>(translations.Select(x => x.CurrentTranslationKey)));

            foreach (var translationToDelete in translationsToCheckForRemoval)
            {
                translationStorageService.Delete(translationToDelete);
            }
        }

        /// <summary>
        /// Rows are removed through the repository directly by PortletId, without loading the
        /// plugin or reading the configuration.
        /// </summary>
        public void Delete(Portlet element)
        {
            foreach (var translation in portalUnitOfWork.TranslationRepository.Get().Where(x => x.PortletId == element.Id))
            {
                portalUnitOfWork.TranslationRepository.Delete(translation);
            }
        }
    }
}
