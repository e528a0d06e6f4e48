/*
 * Keeps the translation records of a tab in step with the tab itself. Each tab owns two records
 * whose codes are the tab's code plus "-Title" and "-Description"; both are typed as tab
 * translations and carry the context built by the context creator. Update finds these records by
 * code and rewrites them, falling back to Add when the title is missing. Delete removes them and
 * passes each portlet container in the tab's sections on to the container translate service. The
 * Ensure methods replay Update over tabs or containers, and no method here commits the unit of
 * work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using ElbeRix.Portal.DAL.Entities.Portal;
using ElbeRix.Portal.DAL.Enums;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.DTO.ImportExport;

namespace ElbeRix.Portal.TranslationEngine
{
    /// <summary>
    /// The container translate service does the work for each portlet container. This class only
    /// reaches those containers through the tab's sections.
    /// </summary>
    public class TabTranslateService : ITranslateService<TabBaseDto>
    {
        private readonly PortalUnitOfWork portalUnitOfWork;
        private readonly ITranslateService<PortletContainerDto> portletContainerTranslateService;
        private readonly ITranslationContextCreator translationContextCreator;
        private readonly LanguageService languageService;

        public TabTranslateService(PortalUnitOfWork portalUnitOfWork,
            ITranslateService<PortletContainerDto> portletContainerTranslateService,
            ITranslationContextCreator translationContextCreator,
            LanguageService languageService)
        {
            if (portalUnitOfWork == null)
            {
                throw new ArgumentNullException("portalUnitOfWork");
            }

            if (portletContainerTranslateService == null)
            {
                throw new ArgumentNullException("portletContainerTranslateService");
            }

            if (translationContextCreator == null)
            {
                throw new ArgumentNullException("translationContextCreator");
            }

            if (languageService == null)
            {
                throw new ArgumentNullException("languageService");
            }

            this.portalUnitOfWork = portalUnitOfWork;
            this.portletContainerTranslateService = portletContainerTranslateService;
            this.translationContextCreator = translationContextCreator;
            this.languageService = languageService;
        }

        /// <summary>
        /// Nothing here checks for records that already use these codes. Update is the path that
        /// looks them up first.
        /// </summary>
        public void Add(int id, TabBaseDto elementDto)
        {
            var tab = GetTab(id);
            // The codes come from the tab's code. For example, a tab with code "home" gets
            // "home-Title" and "home-Description".
            AddTranslation(tab, string.Format("{0}-Title", tab.Code), elementDto.Title);
            AddTranslation(tab, string.Format("{0}-Description", tab.Code), elementDto.Description);
        }

        /// <summary>
        /// Adds a tab translation record with one empty value per language known to the language
        /// service.
        /// </summary>
        private void AddTranslation(Tab tab, string code, string originalValue)
        {
            portalUnitOfWork.TranslationRepository.Add(new Translation
            {
                Code = code,
                TranslationType = TranslationType.Tab,
                OriginalValue = originalValue,
                Context = translationContextCreator.GetTabContext(tab),
                TranslationValues = languageService.Languages.Select(language => new TranslationValue
                {
                    Value = string.Empty,
                    Language = language
                }).ToList()
            });
        }

        public void Update(int id, TabBaseDto elementDto)
        {
            var tab = GetTab(id);
            // Records are matched only by code. If several share a code, the first one returned is
            // updated.
            var title = portalUnitOfWork.TranslationRepository.Get().FirstOrDefault(x => x.Code == string.Format("{0}-Title", tab.Code));
            if (title != null)
            {
                title.OriginalValue = elementDto.Title;
                title.Context = translationContextCreator.GetTabContext(tab);
                title.TranslationType = TranslationType.Tab;
                portalUnitOfWork.TranslationRepository.Update(title);

                // A tab whose title record exists without a description record gets the
                // description recreated.
                var description = portalUnitOfWork.TranslationRepository.Get().FirstOrDefault(x => x.Code == string.Format("{0}-Description", tab.Code));
                if (description == null)
                {
                    AddTranslation(tab, string.Format("{0}-Description", tab.Code), elementDto.Description);
                    // The new record already holds the current description and context, so the
                    // update below is skipped.
                    return;
                }
                description.OriginalValue = elementDto.Description;
                description.TranslationType = TranslationType.Tab;
                description.Context = translationContextCreator.GetTabContext(tab);
                portalUnitOfWork.TranslationRepository.Update(description);
            }
            else
            {
                // With no title record, both records are created from scratch with empty
                // per-language values.
                Add(id, elementDto);
            }
        }

        public void Delete(int id)
        {
            var tab = GetTab(id);
            // Both lookups happen before any delete, so each search sees the repository as it was
            // on entry.
            var title = portalUnitOfWork.TranslationRepository.Get().FirstOrDefault(x => x.Code == string.Format("{0}-Title", tab.Code));
            var description = portalUnitOfWork.TranslationRepository.Get().FirstOrDefault(x => x.Code == string.Format("{0}-Description", tab.Code));

            if (title != null)
            {
                portalUnitOfWork.TranslationRepository.Delete(title);
            }

            if (description != null)
            {
                portalUnitOfWork.TranslationRepository.Delete(description);
            }

            // The containers are found through the tab's sections. Each container's Id is passed
            // on so its own translations are removed as well.
            foreach (var portletContainer in tab.Sections.SelectMany(section => section.PortletContainers))
            {
                portletContainerTranslateService.Delete(portletContainer.Id);
            }
        }

        private Tab GetTab(int id)
        {
            return portalUnitOfWork.TabRepository.GetById(id);
        }

        /// <summary>
        /// Each tab is mapped to a DTO and run through Update. Existing records get fresh originals
        /// and context, and missing ones are created. Update fetches the tab again by the DTO's Id.
        /// </summary>
        public void EnsureTranslations()
        {
            foreach (var tab in portalUnitOfWork.TabRepository.Get().Select(Mapper.Map<TabBaseDto>))
            {
                Update(tab.Id, tab);
            }
        }

        public void EnsureChildTranslations(int id)
        {
            // Single throws if no tab, or more than one tab, has this id.
            var portletContainers = portalUnitOfWork.TabRepository.Get().Single(x => x.Id == id).Sections
                .SelectMany(section => section.PortletContainers.Select(Mapper.Map<PortletContainerDto>));
            foreach (var portletContainer in portletContainers)
            {
                // The container's own records are brought up to date before the call below
                // descends into its children.
                portletContainerTranslateService.Update(portletContainer.Id, portletContainer);
                portletContainerTranslateService.EnsureChildTranslations(portletContainer.Id);
            }
        }

        public void ImportTranslations(int elementId, Dictionary<string, string> codeMapping,
            IEnumerable<TranslationDto> translations)
        {
            // The same tab context and the Tab type go on every imported record, whatever its code
            // refers to.
            var tab = GetTab(elementId);
            foreach (var translationDto in translations)
            {
                // Each mapping pair is applied as a plain substring replace, in dictionary order,
                // so later pairs see the result of earlier ones. For example, {"old": "new"} turns
                // "old-Title" into "new-Title". The incoming DTO's Code is changed in place.
                foreach (var kvp in codeMapping)
                {
                    translationDto.Code = translationDto.Code.Replace(kvp.Key, kvp.Value);
                }
                // Records are always added, never merged with existing ones. The per-language
                // values are copied as given.
                portalUnitOfWork.TranslationRepository.Add(new Translation
                {
                    Code = translationDto.Code,
                    TranslationType = TranslationType.Tab,
                    OriginalValue = translationDto.OriginalValue,
                    Context = translationContextCreator.GetTabContext(tab),
                    TranslationValues = translationDto.TranslationValues.Select(tv => new TranslationValue
                    {
                        Value = tv.Value,
                        Language = tv.Language
                    }).ToList()
                });
            }


        }
    }
}
