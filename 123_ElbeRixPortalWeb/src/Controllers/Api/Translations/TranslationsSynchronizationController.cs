/*
 * Triggers translation synchronization for the environment held by the base controller. A PUT with
 * no body calls ITranslationManagementService.Synchronize and returns no content.
 */
using System;
using ElbeRix.Portal.PortletPlugin;
using ElbeRix.Portal.TranslationEngine;

namespace ElbeRix.Portal.Web.Controllers.Api.Translations
{
	public class TranslationsSynchronizationController : BaseApiController
	{
		private readonly ITranslationManagementService _translationManagementService;

		public TranslationsSynchronizationController(ITranslationManagementService translationManagementService)
		{
			if (translationManagementService == null)
			{
				throw new ArgumentNullException(nameof(translationManagementService));
			}

			_translationManagementService = translationManagementService;
		}

		public void Put()
		{
			_translationManagementService.Synchronize(Environment);
		}
	}
}
