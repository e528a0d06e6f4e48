/*
 * Carries the translation records belonging to a portlet container. Export selects from the export
 * cache every translation whose code starts with the container's Guid code, and serializes them as
 * JSON. Import drops values in languages the import cache does not list. When the mapper's
 * ImportTranslations flag is off, it also blanks every remaining value. It then passes the
 * records, with the code mapping, to the translate service for the given container. The mapping is
 * cleared afterward, so it must be filled, as PortletContainerImportExportService does, just
 * before this section is imported.
 */
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.DTO.ImportExport;
using ElbeRix.Portal.TranslationEngine;
using NServiceKit.Text;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Portal.Services.ImportExport
{
    public class PortletContainerTranslationsImportExportContent : IPortalElementImportExportContent<PortletContainerExportDto>
    {
        private readonly PortalUnitOfWork portalUnitOfWork;
        private readonly ImportObjectsMapper importObjectsMapper;
        private readonly ExportCache exportCache;
        private readonly ITranslateService<PortletContainerDto> translateService;
        private readonly ImportCache importCache;

        public PortletContainerTranslationsImportExportContent(
            PortalUnitOfWork portalUnitOfWork,
            ImportObjectsMapper importObjectsMapper, 
            ExportCache exportCache,
            ITranslateService<PortletContainerDto> translateService, 
            ImportCache importCache)
        {
            if (portalUnitOfWork == null)
            {
                throw new ArgumentNullException("portalUnitOfWork");
            }
            if (importObjectsMapper == null)
            {
                throw new ArgumentNullException("importObjectsMapper");
            }
            if (exportCache == null)
            {
                throw new ArgumentNullException("exportCache");
            }
            if (translateService == null)
            {
                throw new ArgumentNullException("translateService");
            }
            if (importCache == null)
            {
                throw new ArgumentNullException("importCache");
            }

            this.portalUnitOfWork = portalUnitOfWork;
            this.importObjectsMapper = importObjectsMapper;
            this.exportCache = exportCache;
            this.translateService = translateService;
            this.importCache = importCache;
        }

        /// <summary>
        /// Importers match this key against a section's ContentType.
        /// </summary>
        public string Type
        {
            get { return "Translations"; }
        }

        public void Import(int elementId, string data)
        {
            if (String.IsNullOrEmpty(data)) return;

            var translationDtos = JsonSerializer.DeserializeFromString<List<TranslationDto>>(data);

            foreach (var translationDto in translationDtos)
            {
                // Only values in languages present in the import cache are kept. For example,
                // values in en, de and fr with cache languages en and de keep en and de.
                translationDto.TranslationValues.RemoveAll(x => !importCache.Languages.Contains(x.Language));
            }

            // With translation import off, the records are still imported, but every value becomes
            // an empty string.
            if (!importObjectsMapper.ImportTranslations)
            {
                foreach (var translationDto in translationDtos)
                {
                    foreach (var translationValueDto in translationDto.TranslationValues)
                    {
                        translationValueDto.Value = System.String.Empty;
                    }
                }
            }

            // Заполнение и обновление полей с переводами в БД
            translateService.ImportTranslations(elementId, importObjectsMapper.TranslationCodesDictionary, translationDtos);

            // The mapping is emptied so the next container's codes are not mixed with this one's.
            importObjectsMapper.ClearTranslationCodesDictionary();
        }

        public string Export(int elementId)
        {
            var portletContainer = portalUnitOfWork.PortletContainerRepository.GetById(elementId);

            // Matching is by prefix, so every cached code that begins with the container's code
            // string is exported with it.
            return JsonSerializer.SerializeToString(exportCache.GetTranslations().Where(x => x.Code.StartsWith(portletContainer.Code.ToString())).ToList());
        }
    }
}
