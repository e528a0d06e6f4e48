/*
 * Builds an export package. A factory picks the export service for the requested export type. The
 * service collects the selected items together with the lists of values, connectors, workflows and
 * translations tied to them. The serialized result is compressed and then encrypted into the
 * returned string, and the imports endpoint reverses this by decrypting first and then
 * decompressing.
 */
using Microsoft.AspNetCore.Mvc;
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;
using Elberix.Flow.Client.Portal2.Services.ApiMessage;
using Elberix.Flow.Client.Portal2.Services.ImportExport;
using Elberix.Flow.Client.Portal2.Web.Api.Filters;
using Elberix.Flow.Client.Portal2.Web.Api.Misc;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Elberix.Flow.Client.Portal2.Web.Api.Api.Exports
{
    [Route("api/exports/")]
    [NcAuthorize]
    public class ExportsController : BaseController
    {
        private readonly IExportServiceFactory exportServiceFactory;
        private readonly IApiMessageService apiMessageService;
        private readonly INcJsonConverter converter;


        public ExportsController(
            IHeaders headers, 
            IApiMessageService apiMessageService, 
            IHeadersReader headersReader, 
            INcJsonConverter converter,
            IExportServiceFactory exportServiceFactory
        )
            : base(headers, headersReader)
        {
            this.apiMessageService = apiMessageService ?? throw new ArgumentNullException(nameof(apiMessageService));
            this.converter = converter ?? throw new ArgumentNullException(nameof(converter));
            this.exportServiceFactory = exportServiceFactory ?? throw new ArgumentNullException(nameof(exportServiceFactory));
        }


        [HttpPost]
        public async  Task<string> Post([FromBody]BaseExportInputGroup exportInputGroup)
        {
            // The return values of the calls below are not used; only the serialized output taken
            // afterwards from this same instance is returned.
            var exportService = exportServiceFactory.CreateExportServiceBasedOnType(exportInputGroup.exportType);

            exportService.CreateExportData(exportInputGroup.exportResult);
            exportService.GetAssociatedListOfValues();
            // Connector and workflow lookups are awaited one after the other, using the caller's
            // sitting key, user name and language.
            await exportService.GetAssociatedConnectors(SittingKey, UserName, Language);
            await exportService.GetAssociatedWorkflows(SittingKey, UserName, Language);
            // Translations are requested by the Ids of the exported items.
            exportService.GetAssociatedTranslations(exportInputGroup.exportResult.Select(x => x.Id));

            var exportedData = exportService.GetSerializedExportData();

            var compressedFile = apiMessageService.Compress(exportedData);
            return apiMessageService.Encrypt(compressedFile);
        }
    }
}
