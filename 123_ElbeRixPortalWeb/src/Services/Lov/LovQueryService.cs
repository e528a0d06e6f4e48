/*
 * Runs a value-list query for the current web session. It maps the posted view model to a
 * LovQueryDto with AutoMapper's static Mapper, passes it with WebSession to ILovQueryService, and
 * maps each returned row to a LovQueryResultViewModel.
 */
using AutoMapper;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Api;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Portal.Services.Query;
using ElbeRix.Portal.Web.Models.Lov;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Portal.Web.Services.Lov
{
    using ElbeRix.Portal.DTO.Lov;
    
    public class LovQueryService : BaseService
    {
        private readonly ILovQueryService _lovQueryService;

        /// <summary>
        /// The query service is required. A null one throws ArgumentNullException, and
        /// cacheDataProvider goes to the base class.
        /// </summary>
        public LovQueryService(
            ILovQueryService lovQueryService,
            ICacheDataProvider cacheDataProvider
        ) : base(cacheDataProvider)
        {
            if (lovQueryService == null)
                throw new ArgumentNullException("lovQueryService");

            _lovQueryService = lovQueryService;
        }

        public IEnumerable<LovQueryResultViewModel> Post(LovQueryViewModel model)
        {
            LovQueryDto lovQueryDto = Mapper.Map<LovQueryDto>(model);
            // Select is deferred and there is no ToList, so the query results are mapped only when
            // the caller enumerates them, which comes after Post has returned.
            return _lovQueryService.GetValues(lovQueryDto, WebSession)
                .Select(Mapper.Map<LovQueryResultViewModel>);
        }
    }
}
