/*
 * Imports translations from an uploaded file. The request must be multipart, and its parts are
 * buffered in memory. The stream of the first part goes to ITranslationManagementService.Import,
 * after which 200 OK is returned.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using ElbeRix.Portal.PortletPlugin;
using ElbeRix.Portal.TranslationEngine;

namespace ElbeRix.Portal.Web.Controllers.Api.Translations
{
	public class TranslationsImportController : BaseApiController
	{
		private readonly ITranslationManagementService _translationManagementService;

		public TranslationsImportController(ITranslationManagementService translationManagementService)
		{
			if (translationManagementService == null)
			{
				throw new ArgumentNullException(nameof(translationManagementService));
			}

			_translationManagementService = translationManagementService;
		}

		public async Task<HttpResponseMessage> Post()
		{
			// A request that is not multipart stops here with 415 Unsupported Media Type.
			if (!Request.Content.IsMimeMultipartContent())
			{
				throw new HttpResponseException(HttpStatusCode.UnsupportedMediaType);
			}

			MultipartMemoryStreamProvider provider = await Request.Content.ReadAsMultipartAsync();

			// Only the first part is read; any further parts are ignored.
			HttpContent file1 = provider.Contents[0];
			Stream sourceStream = await file1.ReadAsStreamAsync();
			// The stream is disposed as soon as Import returns, so Import has to finish reading it
			// within that call.
			using (sourceStream)
			{
				_translationManagementService.Import(sourceStream);
			}

			return Request.CreateResponse(HttpStatusCode.OK);
		}
	}
}
