/*
 * Exposes list-of-values entries over Web API. Reads return only the Code of each entry. Writes
 * map the posted view model to a LovDto with AutoMapper's static Mapper, then hand it to the
 * injected ILovService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using ElbeRix.Portal.Services.Lov;
using ElbeRix.Portal.Web.Models.Lov;

namespace ElbeRix.Portal.Web.Controllers.Api.Lov
{
	public class LovController : ApiController
	{
		private readonly ILovService _lovService;

		public LovController(ILovService lovService)
		{
			if (lovService == null)
			{
				throw new ArgumentNullException(nameof(lovService));
			}

			_lovService = lovService;
		}

		public IEnumerable<string> Get()
		{
			// ToList runs the service query before the action returns, so the codes are
			// materialized inside the action.
			return _lovService.Get().Select(x => x.Code).ToList();
		}

		public void Post([FromBody] LovViewModel lovViewModel)
		{
			var dto = AutoMapper.Mapper.Map<DTO.Lov.LovDto>(lovViewModel);
			_lovService.Update(dto);
		}

		public void Put([FromBody] LovViewModel lovViewModel)
		{
			var dto = AutoMapper.Mapper.Map<DTO.Lov.LovDto>(lovViewModel);
			_lovService.Add(dto);
		}

		public void Delete(int id)
		{
			_lovService.Delete(id);
		}
	}
}
