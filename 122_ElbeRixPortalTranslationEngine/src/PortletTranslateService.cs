/*
 * Keeps a portlet's title translation, coded as the portlet code plus "-Title", and hands the
 * translations of the objects inside the portlet to IPortletObjectsTranslateService. Add and
 * Update create or refresh the title row, with a context from ITranslationContextCreator. Delete
 * removes the title row and then the object rows. EnsureTranslations walks every portlet and does
 * both. ImportTranslations attaches supplied rows to a target portlet after rewriting their codes,
 * and EnsureChildTranslations throws NotSupportedException.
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
    public class PortletTranslateService : ITranslateService<PortletDto>
    {
        private readonly PortalUnitOfWork portalUnitOfWork;
        private readonly ITranslationContextCreator translationContextCreator;
        private readonly IPortletObjectsTranslateService portletObjectsTranslateService;
        private readonly LanguageService languageService;

        public PortletTranslateService(PortalUnitOfWork portalUnitOfWork, ITranslationContextCreator translationContextCreator,
            LanguageService languageService, IPortletObjectsTranslateService portletObjectsTranslateService)
        {
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException("portalUnitOfWork");
            this.translationContextCreator = translationContextCreator ?? throw new ArgumentNullException("translationContextCreator");
            this.languageService = languageService ?? throw new ArgumentNullException("languageService");
            this.portletObjectsTranslateService = portletObjectsTranslateService ?? throw new ArgumentNullException("portletObjectsTranslateService");
        }

        public void Add(int id, PortletDto elementDto)
        {
            var portlet = GetPortlet(id);

            portalUnitOfWork.TranslationRepository.Add(new Translation
            {
                Code = string.Format("{0}-Title", portlet.Code),
                TranslationType = TranslationType.Portlet,
                OriginalValue = elementDto.Title,
                Context = translationContextCreator.GetPortletContext(portlet),
                TranslationValues = languageService.Languages.Select(
                    language => new TranslationValue { Value = string.Empty, Language = language }).ToList()
            });
        }

        public void Update(int id, PortletDto elementDto)
        {
            var portlet = GetPortlet(id);
            // GetTitle returns the first row with the title code, or null, and null sends the call
            // to Add.
            var translation = GetTitle(portlet);
            if (translation != null)
            {
                translation.OriginalValue = elementDto.Title;
                translation.TranslationType = TranslationType.Portlet;
                translation.Context = translationContextCreator.GetPortletContext(portlet);
                portalUnitOfWork.TranslationRepository.Update(translation);
            }
            else
            {
                Add(id, elementDto);
            }
        }

        public void Delete(int id)
        {
            var portlet = GetPortlet(id);
            var translation = GetTitle(portlet);
            if (translation != null)
            {
                portalUnitOfWork.TranslationRepository.Delete(translation);
            }

            // Object translations are removed even when no title row existed.
            portletObjectsTranslateService.Delete(portlet.Id);
        }

        public void EnsureTranslations()
        {
            foreach (var portletDto in portalUnitOfWork.PortletRepository.Get().Select(Mapper.Map<PortletDto>))
            {
                Update(portletDto.Id, portletDto);
                // The title is refreshed first and then the object rows, so one pass brings both
                // up to date with the current portlet and package.
                portletObjectsTranslateService.Update(portletDto.Id);
            }
        }

        public void EnsureChildTranslations(int id)
        {
            throw new NotSupportedException();
        }

        public void ImportTranslations(int elementId, Dictionary<string, string> codeMapping, IEnumerable<TranslationDto> translations)
        {
            var elementToTranslate = GetPortlet(elementId);

            foreach (var translationDto in translations)
            {
                foreach (var pair in codeMapping)
                    translationDto.Code = translationDto.Code.Replace(pair.Key, pair.Value);

                // ParentCode is set to the target portlet's code only when the imported row had
                // one, and is null otherwise. Context always comes from the target portlet.
                portalUnitOfWork.TranslationRepository.Add(new Translation
                {
                    Code = translationDto.Code,
                    TranslationType = TranslationType.Portlet,
                    ParentCode = string.IsNullOrEmpty(translationDto.ParentCode) ? null : elementToTranslate.Code.ToString(),
                    OriginalValue = translationDto.OriginalValue,
                    Context = translationContextCreator.GetPortletContext(elementToTranslate),
                    TranslationValues =
                        translationDto.TranslationValues.Select(
                            tv => new TranslationValue { Value = tv.Value, Language = tv.Language }).ToList()
                });
            }
        }

        private Translation GetTitle(Portlet portlet)
        {
            // Looks up the title by the "{code}-Title" pattern, so a portlet with code X matches
            // "X-Title". It returns the first match, or null.
            return portalUnitOfWork.TranslationRepository.Get().FirstOrDefault(x => x.Code == string.Format("{0}-Title", portlet.Code));
        }

        private Portlet GetPortlet(int id)
        {
            return portalUnitOfWork.PortletRepository.GetById(id);
        }
    }
}
