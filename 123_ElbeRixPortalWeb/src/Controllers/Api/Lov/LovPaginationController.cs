/*
 * Serves one page of list-of-values entries. The posted pagination view model is mapped to a
 * PaginationDto and passed to ILovService.Get. The LovResultDto that comes back is mapped to
 * LovResultViewModel. The class-level PortalSessionActionFilter runs before the action.
 */
using System;
using System.Web.Http;
using AutoMapper;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.DTO.Lov;
using ElbeRix.Portal.PortletPlugin;
using ElbeRix.Portal.PortletPlugin.Filters;
using ElbeRix.Portal.Services.Lov;
using ElbeRix.Portal.Web.Models;
using ElbeRix.Portal.Web.Models.Lov;

namespace ElbeRix.Portal.Web.Controllers.Api.Lov
{
	[PortalSessionActionFilter]
	public class LovPaginationController : BaseApiController
	{
		private readonly ILovService _lovService;

		public LovPaginationController(ILovService lovService)
		{
			if (lovService == null)
			{
				throw new ArgumentNullException(nameof(lovService));
			}

			_lovService = lovService;
		}

		public LovResultViewModel Post(PaginationViewModel model)
		{
			var filter = Mapper.Map<PaginationDto>(model);
			LovResultDto lovResult = _lovService.Get(filter);
			return Mapper.Map<LovResultViewModel>(lovResult);
		}
	}
}
