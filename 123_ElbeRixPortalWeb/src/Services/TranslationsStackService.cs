/*
 * Serves translation data. One open lookup returns code-value pairs for a language. Authorized
 * handlers list the flow languages, page through translations, export, import, edit single values
 * and start a synchronization. Handlers that need the flow session read it from
 * WebSession.CurrentFlowSession, and mapping to and from DTOs goes through AutoMapper.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using AutoMapper;
using ElbeRix.Portal.Web.Helpers;
using ElbeRix.Portal.Web.Models.Translations;
using ElbeRix.Portal.Web.Requests;
using NServiceKit.Common.Web;
using NServiceKit.ServiceInterface;
using ElbeRix.Portal.DAL.Entities.Portal;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.DTO.Translation;
using ElbeRix.Portal.TranslationEngine;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Api;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;

namespace ElbeRix.Portal.Web.Services
{
    public class TranslationsStackService : BaseService
    {
        private readonly ITranslationService translationService;
        private readonly ITranslationManagementService translationManagementService;
        private readonly LanguageService languageService;

        public TranslationsStackService(ITranslationService translationService
            , ITranslationManagementService translationManagementService
            , ICacheDataProvider cacheDataProvider
            , LanguageService languageService)
            : base(cacheDataProvider)
        {
            if (translationManagementService == null)
                throw new System.ArgumentNullException("translationManagementService");

            if (languageService == null)
                throw new System.ArgumentNullException("languageService");

            if (translationService == null)
                throw new System.ArgumentNullException("translationService");

            this.translationManagementService = translationManagementService;
            this.languageService = languageService;
            this.translationService = translationService;
        }

        /// <summary>
        /// Unlike the other handlers, this one has no NcAuthorize attribute, and the class has none
        /// either.
        /// </summary>
        public IDictionary<string, string> Get(TranslationRequest request)
        {
            // A null or empty language falls back to the Language property from BaseService.
            var language = string.IsNullOrEmpty(request.Language) ? Language : request.Language;

            // ToDictionary throws ArgumentException if two translations share a Code, so the
            // language's codes must be unique.
            return this.translationService.Get(language).ToDictionary(x => x.Code, x => x.Value);
        }

        [NcAuthorize]
        public IEnumerable<string> Get(TranslationLanguageRequest translationLanguageRequest)
        {
            return this.languageService.GetFlowLanguageCodes(WebSession.CurrentFlowSession);
        }

        [NcAuthorize]
        public TranslationsViewModel Post(TranslationsPaginationRequest request)
        {
            // The same paginationDto feeds both the page query and the count, so Total matches the
            // filter used for the rows.
            var paginationDto = Mapper.Map<PaginationDto>(request);

            var translationViewModels = translationService
                .Get(paginationDto, WebSession.CurrentFlowSession, false)
                .Select(Mapper.Map<TranslationViewModel>).ToList();

            return new TranslationsViewModel
            {
                Translations = translationViewModels,
                Total = translationService.Count(paginationDto, WebSession.CurrentFlowSession)
            };
        }

        [NcAuthorize]
        public TranslationsExportViewModel Post(TranslationsPaginationExportRequest request)
        {
            var paginationDto = Mapper.Map<PaginationDto>(request);

            // The export is wrapped in a view model so the value goes back as one named field.
            return new TranslationsExportViewModel
            {
                Value = translationManagementService.Export(paginationDto)
            };
        }

        [NcAuthorize]
        public HttpResult Post(ImportTranslationsRequest request)
        {
            // Only the first uploaded file is read. With no file attached, indexing Files[0]
            // throws.
            translationManagementService.Import(this.Request.Files[0].InputStream);

            // Success is reported as a bare 200 with no body once Import returns.
            return new HttpResult(HttpStatusCode.OK);
        }

        [NcAuthorize]
        public void Put(TranslationValueViewModel translationValue)
        {
            // Only the value is changed, located by the translation's Id.
            this.translationService.Update(translationValue.Id, translationValue.Value);
        }

        [NcAuthorize]
        public void Put(TranslationSynchronizationRequest request)
        {
            // The request carries no data and only triggers synchronization for the current flow
            // session.
            this.translationManagementService.Synchronize(WebSession.CurrentFlowSession);
        }
    }
}
