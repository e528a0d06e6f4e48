/*
 * Runs a list-of-values query. The posted model becomes a LovQueryDto, and ILovQueryService
 * evaluates it with the Session held by the base controller. Each result DTO is then mapped to a
 * LovQueryResultViewModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using AutoMapper;
using ElbeRix.Portal.PortletPlugin;
using ElbeRix.Portal.PortletPlugin.Filters;
using ElbeRix.Portal.Services.Query;
using ElbeRix.Portal.Web.Models.Lov;

namespace ElbeRix.Portal.Web.Controllers.Api.Lov
{
	[PortalSessionActionFilter]
	public class LovQueryController : BaseApiController
	{
		private readonly ILovQueryService _lovQueryService;

		public LovQueryController(ILovQueryService lovQueryService)
		{
			if (lovQueryService == null)
			{
				throw new ArgumentNullException(nameof(lovQueryService));
			}

			_lovQueryService = lovQueryService;
		}

		public IEnumerable<LovQueryResultViewModel> Post(LovQueryViewModel model)
		{
			var lovQueryDto = Mapper.Map<DTO.Lov.LovQueryDto>(model);

			var lovQueryResultDtos = _lovQueryService.GetValues(lovQueryDto, Session);
			// Select is lazy, so each mapping runs when the response is serialized, not inside
			// this action.
			return lovQueryResultDtos.Select(Mapper.Map<LovQueryResultViewModel>);
		}
	}
}
