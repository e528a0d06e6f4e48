/*
 * Maintains the title translation of each portlet container and passes work for its portlets to
 * the injected portlet translation service. Rows are keyed by the container code plus "-Title" and
 * carry a context that ITranslationContextCreator builds from the container. Add, Update and
 * EnsureTranslations create or refresh the container's row. Delete removes that row and then asks
 * the portlet service to delete each child portlet's translations. EnsureChildTranslations
 * refreshes the child portlets only. ImportTranslations copies supplied translations onto a
 * container after rewriting their codes.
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
    public class PortletContainerTranslateService : ITranslateService<PortletContainerDto>
    {
        private readonly PortalUnitOfWork portalUnitOfWork;
        private readonly ITranslateService<PortletDto> portletTranslateService;
        private readonly ITranslationContextCreator translationContextCreator;
        private readonly LanguageService languageService;

        public PortletContainerTranslateService(PortalUnitOfWork portalUnitOfWork,
            ITranslateService<PortletDto> portletTranslateService,
            ITranslationContextCreator translationContextCreator,
            LanguageService languageService)
        {
            if (portalUnitOfWork == null)
                throw new ArgumentNullException("portalUnitOfWork");

            if (portletTranslateService == null)
                throw new ArgumentNullException("portletTranslateService");

            if (translationContextCreator == null)
                throw new ArgumentNullException("translationContextCreator");

            if (languageService == null)
                throw new ArgumentNullException("languageService");

            this.portalUnitOfWork = portalUnitOfWork;
            this.portletTranslateService = portletTranslateService;
            this.translationContextCreator = translationContextCreator;
            this.languageService = languageService;
        }

        public void Add(int id, PortletContainerDto elementDto)
        {
            var portletContainer = GetPortletContainer(id);

            // Written through Merge rather than Add. The row starts with an empty value for each
            // language in LanguageService.Languages.
            portalUnitOfWork.TranslationRepository.Merge(new Translation
            {
                Code = string.Format("{0}-Title", portletContainer.Code),
                TranslationType = TranslationType.PortletContainer,
                OriginalValue = elementDto.Title,
                Context = translationContextCreator.GetPortletContainerContext(portletContainer),
                TranslationValues = languageService.Languages.Select(
                    language => new TranslationValue { Value = string.Empty, Language = language }).ToList()
            });
        }

        public void Update(int id, PortletContainerDto elementDto)
        {
            var portletContainer = GetPortletContainer(id);

            // FirstOrDefault takes the first row when several share the code. When there is no
            // match, the call goes to Add, which creates the row.
            var translation = portalUnitOfWork.TranslationRepository.Get().FirstOrDefault(x => x.Code == string.Format("{0}-Title", portletContainer.Code));
            if (translation != null)
            {
                translation.OriginalValue = elementDto.Title;
                translation.TranslationType = TranslationType.PortletContainer;
                // The context is rebuilt on every update, so it follows the container's current
                // state.
                translation.Context = translationContextCreator.GetPortletContainerContext(portletContainer);
                portalUnitOfWork.TranslationRepository.Update(translation);
            }
            else
            {
                Add(id, elementDto);
            }
        }

        public void Delete(int id)
        {
            // The container entity is loaded because its Portlets are walked after the title row
            // is removed.
            var portletContainer = portalUnitOfWork.PortletContainerRepository.GetById(id);

            var translation =
                portalUnitOfWork.TranslationRepository.Get()
                                .FirstOrDefault(x => x.Code == string.Format("{0}-Title", portletContainer.Code));
            if (translation != null)
            {
                portalUnitOfWork.TranslationRepository.Delete(translation);
            }

            // Child portlets are cleared through the injected portlet service, with one Delete
            // call per portlet id.
            foreach (var portlet in portletContainer.Portlets)
            {
                portletTranslateService.Delete(portlet.Id);
            }
        }

        public void EnsureTranslations()
        {
            foreach (var portletContainerDto in portalUnitOfWork.PortletContainerRepository.Get().Select(Mapper.Map<PortletContainerDto>))
            {
                Update(portletContainerDto.Id, portletContainerDto);
            }
        }

        public void EnsureChildTranslations(int id)
        {
            // Maps each child portlet to PortletDto and calls Update on the portlet service. The
            // container's own title row is not touched here.
            foreach (var portletDto in portalUnitOfWork.PortletContainerRepository.GetById(id).Portlets.Select(Mapper.Map<PortletDto>))
            {
                portletTranslateService.Update(portletDto.Id, portletDto);
            }
        }

        public void ImportTranslations(int elementId, System.Collections.Generic.Dictionary<string, string> codeMapping, System.Collections.Generic.IEnumerable<TranslationDto> translations)
        {
            // The target container supplies the Context for every imported row.
            var elementToTranslate = GetPortletContainer(elementId);

            foreach (var translationDto in translations)
            {
                // Each mapping pair is applied in turn with string.Replace, which replaces every
                // occurrence, and the result is written back onto the incoming DTO. For example,
                // mapping C1 to C2 turns "C1-Title" into "C2-Title".
                foreach (var pair in codeMapping)
                    translationDto.Code = translationDto.Code.Replace(pair.Key, pair.Value);

                // Imported rows are always added, never matched against existing codes, and keep
                // the supplied value for each language.
                portalUnitOfWork.TranslationRepository.Add(new Translation
                {
                    Code = translationDto.Code,
                    TranslationType = TranslationType.PortletContainer,
                    OriginalValue = translationDto.OriginalValue,
                    Context = translationContextCreator.GetPortletContainerContext(elementToTranslate),
                    TranslationValues =
                        translationDto.TranslationValues.Select(
                            tv => new TranslationValue { Value = tv.Value, Language = tv.Language }).ToList()
                });
            }
        }

        private PortletContainer GetPortletContainer(int id)
        {
            return portalUnitOfWork.PortletContainerRepository.GetById(id);
        }
    }
}
