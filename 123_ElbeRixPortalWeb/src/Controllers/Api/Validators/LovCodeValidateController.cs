/*
 * Answers whether a list-of-values code already exists. Only the Value of the posted
 * ValidateViewModel is passed to ILovCodeValidateService.Exists, and the resulting boolean becomes
 * the response body. Id is not used here.
 */
using System;
using System.Web.Http;
using ElbeRix.Portal.PortletPlugin;
using ElbeRix.Portal.PortletPlugin.Filters;
using ElbeRix.Portal.Services.Lov;
using ElbeRix.Portal.Web.Models.Validators;

namespace ElbeRix.Portal.Web.Controllers.Api.Validators
{
	[PortalSessionActionFilter]
	public class LovCodeValidateController : BaseApiController
	{
		private readonly ILovCodeValidateService _lovCodeValidateService;

		public LovCodeValidateController(ILovCodeValidateService lovCodeValidateService)
		{
			if (lovCodeValidateService == null)
			{
				throw new ArgumentNullException(nameof(lovCodeValidateService));
			}

			_lovCodeValidateService = lovCodeValidateService;
		}

		public bool Post([FromBody] ValidateViewModel validateViewModel)
		{
			return _lovCodeValidateService.Exists(validateViewModel.Value);
		}
	}
}
