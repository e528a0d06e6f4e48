/*
 * Returns the enter service's data mapped to an EnterViewModel with AutoMapper; unlike several API
 * controllers here, it carries no PortalSessionActionFilter.
 */
using System;
using System.Web.Http;
using AutoMapper;
using ElbeRix.Portal.Services;
using ElbeRix.Portal.Web.Models;

namespace ElbeRix.Portal.Web.Controllers.Api
{
    public class EnterController : ApiController
    {
        private readonly IEnterService _enterService;

        public EnterController(IEnterService enterService)
        {
            if (enterService == null)
                throw new ArgumentNullException("enterService");
            _enterService = enterService;
        }

        public EnterViewModel Get()
        {
            var enterDto = _enterService.Get();
            return Mapper.Map<EnterViewModel>(enterDto);
        }
    }
}
