/*
 * Keeps one title translation row per portal, coded as the portal's code plus "-Title", in line
 * with the portal's title. Add creates the row with an empty value for each language from
 * LanguageService. Update rewrites an existing row's original text, or falls back to Add when
 * there is no row. EnsureTranslations runs Update over every portal. Delete,
 * EnsureChildTranslations and ImportTranslations are not handled here and throw
 * NotSupportedException.
 */
using System;
using System.Linq;
using AutoMapper;
using ElbeRix.Portal.DAL.Entities.Portal;
using ElbeRix.Portal.DAL.Enums;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.DTO.ImportExport;

namespace ElbeRix.Portal.TranslationEngine
{
    public class PortalTranslateService : ITranslateService<PortalBaseDto>
    {
        private readonly PortalUnitOfWork portalUnitOfWork;
        private readonly LanguageService languageService;

        public PortalTranslateService(PortalUnitOfWork portalUnitOfWork, LanguageService languageService)
        {
            if (portalUnitOfWork == null)
                throw new ArgumentNullException("portalUnitOfWork");

            if (languageService == null)
                throw new ArgumentNullException("languageService");

            this.portalUnitOfWork = portalUnitOfWork;
            this.languageService = languageService;
        }

        public void Add(int id, PortalBaseDto elementDto)
        {
            // The portal's code, not its id, forms the translation key, so a portal with code X
            // gets the row "X-Title".
            var portalCode = portalUnitOfWork.PortalRepository.GetById(id).Code;

            // The new row gets one empty TranslationValue per language in
            // LanguageService.Languages, so it starts untranslated in all of them.
            portalUnitOfWork.TranslationRepository.Add(new Translation
            {
                Code = string.Format("{0}-Title", portalCode),
                TranslationType = TranslationType.Portal,
                OriginalValue = elementDto.Title,
                TranslationValues = languageService.Languages.Select(
                    language => new TranslationValue { Value = string.Empty, Language = language }).ToList()
            });
        }

        public void Update(int id, PortalBaseDto elementDto)
        {
            var portalCode = portalUnitOfWork.PortalRepository.GetById(id).Code;

            // SingleOrDefault throws if more than one row has this code, so title codes have to
            // stay unique among translations.
            var translation = portalUnitOfWork.TranslationRepository.Get().SingleOrDefault(x => x.Code == string.Format("{0}-Title", portalCode));
            if (translation != null)
            {
                translation.OriginalValue = elementDto.Title;
                // The type is written again, so a matched row is set to Portal whatever it held
                // before.
                translation.TranslationType = TranslationType.Portal;
                portalUnitOfWork.TranslationRepository.Update(translation);
            }
            else
            {
                Add(id, elementDto);
            }
        }


        public void Delete(int id)
        {
            throw new NotSupportedException();
        }

        public void EnsureTranslations()
        {
            // Each portal entity is mapped to PortalBaseDto through AutoMapper, and its Title
            // feeds Update, which creates missing rows and refreshes existing ones.
            foreach (var portalDto in portalUnitOfWork.PortalRepository.Get().Select(Mapper.Map<PortalBaseDto>))
            {
                Update(portalDto.Id, portalDto);
            }
        }

        public void EnsureChildTranslations(int id)
        {
            throw new NotSupportedException();
        }

        public void ImportTranslations(int elementId, System.Collections.Generic.Dictionary<string, string> codeMapping, System.Collections.Generic.IEnumerable<TranslationDto> translations)
        {
            throw new NotSupportedException();
        }
    }
}
