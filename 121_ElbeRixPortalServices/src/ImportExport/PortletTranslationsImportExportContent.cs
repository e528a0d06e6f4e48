/*
 * Moves a portlet's translations in and out as the "Translations" content attached to each
 * exported portlet. Export serializes to JSON every cached translation whose code either belongs
 * to the portlet's plugin objects or starts with the portlet's own code. Import deserializes that
 * list, drops languages the target does not know and optionally blanks the text. It then stores
 * the result through the translate service, using the old-to-new code dictionary the portlet
 * importer filled. That dictionary is cleared afterwards, so the next portlet starts with an empty
 * one.
 */
namespace ElbeRix.Portal.Services.ImportExport
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DAL.Repositories;
    using DTO.ImportExport;
    using Interfaces;
    using NHibernate;
    using NServiceKit.Text;
    using TranslationEngine;

    public class PortletTranslationsImportExportContent : IPortalElementImportExportContent<PortletExportDto>
    {
        private readonly PortalUnitOfWork portalUnitOfWork;
        private readonly IEnumerable<IPluginPackage> packages;
        private readonly ImportObjectsMapper importObjectsMapper;
        private readonly ExportCache exportCache;
        private readonly ITranslateService<DTO.PortletDto> translateService;
        private readonly ImportCache importCache;

        public PortletTranslationsImportExportContent(
            PortalUnitOfWork portalUnitOfWork,
            IEnumerable<IPluginPackage> packages,
            ImportObjectsMapper importObjectsMapper,
            ExportCache exportCache,
            ITranslateService<DTO.PortletDto> translateService,
            ImportCache importCache)
        {
            if (portalUnitOfWork == null)
            {
                throw new ArgumentNullException(nameof(portalUnitOfWork));
            }

            if (packages == null)
            {
                throw new ArgumentNullException(nameof(packages));
            }

            if (importObjectsMapper == null)
            {
                throw new ArgumentNullException(nameof(importObjectsMapper));
            }

            if (exportCache == null)
            {
                throw new ArgumentNullException(nameof(exportCache));
            }

            if (translateService == null)
            {
                throw new ArgumentNullException(nameof(translateService));
            }

            if (importCache == null)
            {
                throw new ArgumentNullException(nameof(importCache));
            }

            this.portalUnitOfWork = portalUnitOfWork;
            this.packages = packages;
            this.importObjectsMapper = importObjectsMapper;
            this.exportCache = exportCache;
            this.translateService = translateService;
            this.importCache = importCache;
        }

        public string Type
        {
            // Must equal the ContentType written on export; the portlet importer uses it to route
            // the data back to this class.
            get { return "Translations"; }
        }

        public void Import(int elementId, string data)
        {
            // Null or empty data does nothing, and the code dictionary is left unchanged.
            if (string.IsNullOrEmpty(data))
            {
                return;
            }

            var translations = JsonSerializer.DeserializeFromString<List<TranslationDto>>(data);
            foreach (TranslationDto translation in translations)
            {
                // Keeps only values in languages known to the import cache. A translation whose
                // languages are all unknown stays in the list with an empty value list.
                translation.TranslationValues.RemoveAll(x => !this.importCache.Languages.Contains(x.Language));
            }

            // With translation import switched off the entries are still passed on, so codes exist
            // under the new ids, but every value is an empty string.
            if (!this.importObjectsMapper.ImportTranslations)
            {
                foreach (TranslationDto translation in translations)
                {
                    foreach (TranslationValueDto translationOriginalValue in translation.TranslationValues)
                    {
                        translationOriginalValue.Value = string.Empty;
                    }
                }
            }

            try
            {
                this.translateService.ImportTranslations(
                    elementId,
                    this.importObjectsMapper.TranslationCodesDictionary,
                    translations);
            }
            catch (ADOException exception)
            {
                // A duplicate key in the file surfaces as a unique-constraint failure wrapped in
                // an ADO exception. That case is rethrown with a readable message, and any other
                // ADO error is rethrown unchanged; on either failure the code dictionary is not
                // cleared.
                if (exception.InnerException != null && exception.InnerException.Message.Contains("UNIQUE constraint failed"))
                {
                    throw new Exception(@"Import file is corrupted. It contains duplicated translations. InnerMessage: " + exception.InnerException.Message);
                }

                throw;
            }

            this.importObjectsMapper.ClearTranslationCodesDictionary();
        }

        public string Export(int elementId)
        {
            var portlet = this.portalUnitOfWork.PortletRepository.GetById(elementId);

            var portletTranslationsTranslationCodes = new List<string>();
            // Collects the codes of the plugin's translatable objects for this portlet. Single
            // throws unless exactly one package matches the portlet type.
            portletTranslationsTranslationCodes.AddRange(this.packages.Single(x => x.Code == portlet.PortletType).GetTranslatableObjectsById(elementId).Keys);

            // A translation is included if its code is one the plugin listed, or if its code text
            // begins with the string form of the portlet's Code GUID.
            return JsonSerializer.SerializeToString(
                this.exportCache.GetTranslations().Where(x => portletTranslationsTranslationCodes.Contains(x.Code) || x.Code.StartsWith(portlet.Code.ToString()))
                    .ToList());
        }
    }
}
