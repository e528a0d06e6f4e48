/*
 * Manages the translations of the translatable objects inside a portlet, as reported by the plugin
 * package whose Code equals the portlet's PortletType. Each object key becomes a translation Code,
 * and the portlet's code is stored as ParentCode, so a portlet's rows can be found again. Add
 * creates a row for each object. Update adds new rows, refreshes existing ones and deletes rows
 * the package no longer reports. Delete removes the rows for the objects currently reported. When
 * no package matches the portlet's type, every method does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Portal.DAL.Entities.Portal;
using ElbeRix.Portal.DAL.Enums;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.Interfaces;

namespace ElbeRix.Portal.TranslationEngine
{
    public class PortletObjectsTranslateService : IPortletObjectsTranslateService
    {
        private readonly PortalUnitOfWork portalUnitOfWork;
        private readonly IEnumerable<IPluginPackage> packages;
        private readonly ITranslationContextCreator translationContextCreator;
        private readonly LanguageService languageService;

        public PortletObjectsTranslateService(PortalUnitOfWork portalUnitOfWork, IEnumerable<IPluginPackage> packages,
            ITranslationContextCreator translationContextCreator, LanguageService languageService)
        {
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException("portalUnitOfWork");
            this.packages = packages ?? throw new ArgumentNullException("packages");
            this.translationContextCreator = translationContextCreator ?? throw new ArgumentNullException("translationContextCreator");
            this.languageService = languageService ?? throw new ArgumentNullException("languageService");
        }

        public void Add(int id, bool isACopy)
        {
            var portlet = portalUnitOfWork.PortletRepository.GetById(id);
            // The first package with a matching code is used. With none, nothing is written.
            var package = packages.FirstOrDefault(x => x.Code == portlet.PortletType);

            if (package != null)
            {
                IReadOnlyDictionary<string, string> newTranslatableObjects;
                // For a copy, the package is first asked to set new object ids for the portlet's
                // properties, and only then are its translatable objects read.
                if (isACopy)
                {
                    package.SetNewObjectIdsForPortletProperties(portlet.Id);
                    newTranslatableObjects = package.GetTranslatableObjectsById(portlet.Id);
                }
                else
                {
                    newTranslatableObjects = package.GetTranslatableObjectsById(portlet.Id);
                }

                // Each object's key and text become a new row with empty values for every known
                // language. Rows are added without checking for an existing code.
                foreach (var pair in newTranslatableObjects)
                {
                    portalUnitOfWork.TranslationRepository.Add(
                        new Translation
                        {
                            Code = pair.Key,
                            OriginalValue = pair.Value,
                            TranslationType = TranslationType.Portlet,
                            ParentCode = portlet.Code.ToString(),
                            Context = translationContextCreator.GetPortletContext(portlet),
                            TranslationValues =
                                languageService.Languages.Select(
                                    language => new TranslationValue { Value = string.Empty, Language = language })
                                    .ToList()
                        });
                }
            }
        }

        public void Update(int id)
        {
            var portlet = portalUnitOfWork.PortletRepository.GetById(id);
            var package = packages.FirstOrDefault(x => x.Code == portlet.PortletType);

            if (package != null)
            {
                var translatableObjects = package.GetTranslatableObjectsById(portlet.Id);
                foreach (var pair in translatableObjects)
                {
                    // The lookup is by Code only, so a row with the same key under another parent
                    // is taken over and re-parented to this portlet.
                    var translation = portalUnitOfWork.TranslationRepository.Get().FirstOrDefault(x => x.Code == pair.Key);
                    if (translation != null)
                    {
                        translation.OriginalValue = pair.Value;
                        translation.TranslationType = TranslationType.Portlet;
                        translation.ParentCode = portlet.Code.ToString();
                        translation.Context = translationContextCreator.GetPortletContext(portlet);
                        portalUnitOfWork.TranslationRepository.Update(translation);
                    }
                    else
                    {
                        portalUnitOfWork.TranslationRepository.Add(
                            new Translation
                            {
                                Code = pair.Key,
                                OriginalValue = pair.Value,
                                TranslationType = TranslationType.Portlet,
                                ParentCode = portlet.Code.ToString(),
                                Context = translationContextCreator.GetPortletContext(portlet),
                                TranslationValues =
                                    languageService.Languages.Select(
                                        language => new TranslationValue { Value = string.Empty, Language = language })
                                        .ToList()
                            });
                    }
                }

                // Rows parented to this portlet whose code is no longer among the package's keys
                // are deleted. For example, keys A and B against stored rows A, B and C removes
                // only C. The list is materialized before any row is deleted.
                var translationsToRemove =
                    portalUnitOfWork.TranslationRepository.Get()
                                    .Where(x => x.ParentCode == portlet.Code.ToString() && !translatableObjects.Keys.ToList().Contains(x.Code))
                                    .ToList();

                foreach (var translation in translationsToRemove)
                {
                    portalUnitOfWork.TranslationRepository.Delete(translation);
                }
            }
        }

        public void Delete(int id)
        {
            var portlet = portalUnitOfWork.PortletRepository.GetById(id);
            var package = packages.FirstOrDefault(x => x.Code == portlet.PortletType);
            if (package != null)
            {
                // Only rows whose codes match the objects the package reports now are deleted,
                // taking the first row per code. Rows under this portlet's ParentCode with other
                // codes remain.
                foreach (
                    var translation in
                        package.GetTranslatableObjectsById(portlet.Id)
                            .Select(to => portalUnitOfWork.TranslationRepository.Get().FirstOrDefault(x => x.Code == to.Key))
                            .Where(t => t != null))
                {
                    portalUnitOfWork.TranslationRepository.Delete(translation);
                }
            }
        }
    }
}
