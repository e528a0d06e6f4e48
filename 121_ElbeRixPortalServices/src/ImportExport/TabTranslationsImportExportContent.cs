namespace ElbeRix.Portal.Services.ImportExport
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using ElbeRix.Portal.DAL.Entities.Portal;
    using ElbeRix.Portal.DAL.Repositories;
    using ElbeRix.Portal.DTO;
    using ElbeRix.Portal.DTO.ImportExport;
    using ElbeRix.Portal.TranslationEngine;

    using NServiceKit.Text;

    /// <summary>
    /// Defines the <see cref="TabTranslationsImportExportContent" />
    /// </summary>
    public class TabTranslationsImportExportContent : IPortalElementImportExportContent<TabExportDto>
    {
        /// <summary>
        /// Defines the portalUnitOfWork
        /// </summary>
        private readonly PortalUnitOfWork portalUnitOfWork;

        /// <summary>
        /// Defines the importObjectsMapper
        /// </summary>
        private readonly ImportObjectsMapper importObjectsMapper;

        /// <summary>
        /// Defines the exportCache
        /// </summary>
        private readonly ExportCache exportCache;

        /// <summary>
        /// Defines the translateService
        /// </summary>
        private readonly ITranslateService<TabBaseDto> translateService;

        /// <summary>
        /// Defines the importCache
        /// </summary>
        private readonly ImportCache importCache;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="TabTranslationsImportExportContent"/> class.
        /// </summary>
        /// <param name="portalUnitOfWork">The portalUnitOfWork<see cref="PortalUnitOfWork"/></param>
        /// <param name="importObjectsMapper">The importObjectsMapper<see cref="ImportObjectsMapper"/></param>
        /// <param name="exportCache">The exportCache<see cref="ExportCache"/></param>
        /// <param name="translateService">The translateService<see cref="ITranslateService{TabBaseDto}"/></param>
        /// <param name="importCache">The importCache<see cref="ImportCache"/></param>
        public TabTranslationsImportExportContent(
            PortalUnitOfWork portalUnitOfWork,
            ImportObjectsMapper importObjectsMapper,
            ExportCache exportCache,
            ITranslateService<TabBaseDto> translateService,
            ImportCache importCache)
        {
            if (portalUnitOfWork == null)
            {
                throw new ArgumentNullException(nameof(portalUnitOfWork));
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
            this.importObjectsMapper = importObjectsMapper;
            this.exportCache = exportCache;
            this.translateService = translateService;
            this.importCache = importCache;
        }

        /// <summary>
        /// Gets the Type
        /// </summary>
        public string Type => "Translations";

        /// <summary>
        /// The Export
        /// </summary>
        /// <param name="elementId">The elementId<see cref="int"/></param>
        /// <returns>The <see cref="string"/></returns>
        public string Export(int elementId)
        {
            var portletContainer = this.portalUnitOfWork.TabRepository.GetById(elementId);

            // Selection is by prefix. Every cached translation whose Code begins with the tab's
            // Code text is exported. If that text is "Tab1", codes starting with "Tab10" match
            // too.
            return JsonSerializer.SerializeToString(
                this.exportCache
                    .GetTranslations()
                    .Where(x => x.Code.StartsWith(portletContainer.Code.ToString()))
                    .ToList());
        }

        /// <summary>
        /// The Import
        /// </summary>
        /// <param name="elementId">The elementId<see cref="int"/></param>
        /// <param name="data">The data<see cref="string"/></param>
        public void Import(int elementId, string data)
        {
            // Null or empty data returns at once. In that case the translation codes dictionary is
            // not cleared.
            if (string.IsNullOrEmpty(data))
            {
                return;
            }

            var deserialized = JsonSerializer.DeserializeFromString<List<TranslationDto>>(data);

            // remove translations with undefined languages
            foreach (var translation in deserialized)
            {
                // Values in languages that are not in the import cache are dropped before anything
                // is saved.
                translation.TranslationValues.RemoveAll(
                    x => !this.importCache.Languages.Contains(x.Language));
            }

            // Clears the imported values in case ImportTranslations flag is not selected.
            if (!this.importObjectsMapper.ImportTranslations)
            {
                // With ImportTranslations off, the entries still reach the translate service, but
                // every value is emptied.
                foreach (var translation in deserialized)
                    foreach (var translationValue in translation.TranslationValues)
                    {
                        translationValue.Value = string.Empty;
                    }
            }

            // This uses the mapper's current TranslationCodesDictionary, which is cleared right
            // after. A later import therefore starts from an empty dictionary.
            this.translateService.ImportTranslations(
                elementId,
                this.importObjectsMapper.TranslationCodesDictionary,
                deserialized);

            this.importObjectsMapper.ClearTranslationCodesDictionary();
        }
    }
}
