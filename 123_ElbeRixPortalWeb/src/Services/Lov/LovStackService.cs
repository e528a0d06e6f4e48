/*
 * Exposes value lists over HTTP verbs through ILovService, with AutoMapper converting between view
 * models and DTOs. A GET with LovRequest lists the codes, and a POST with a pagination request
 * returns one page. A POST with a LovViewModel calls Update, a PUT calls Add and a DELETE removes
 * by id. The Get method has no NcAuthorize attribute, while every other method here has one.
 */
using AutoMapper;
using ElbeRix.Portal.Services.Lov;
using ElbeRix.Portal.Web.Helpers;
using ElbeRix.Portal.Web.Models.Lov;
using ElbeRix.Portal.Web.Requests;
using NServiceKit.ServiceInterface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Portal.Web.Services.Lov
{
    using ElbeRix.Portal.DTO;
    using ElbeRix.Portal.DTO.Lov;
    
    public class LovStackService : Service
    {
        private readonly ILovService _lovService;

        public LovStackService(ILovService lovService)
        {
            if (lovService == null)
                throw new ArgumentNullException("lovService");

            _lovService = lovService;
        }

        /// <summary>
        /// Projects only the Code of each value list and materializes the list, so the service call
        /// and projection finish before returning.
        /// </summary>
        public IEnumerable<string> Get(LovRequest lovRequest)
        {
            return _lovService.Get().Select(x => x.Code).ToList();
        }

        [NcAuthorize]
        public LovResultViewModel Post(LovPaginationRequest request)
        {
            // The pagination request becomes a PaginationDto, and the paged service result is
            // mapped whole to LovResultViewModel.
            PaginationDto paginationDto = Mapper.Map<PaginationDto>(request);
            return Mapper.Map<LovResultViewModel>(_lovService.Get(paginationDto));
        }

        [NcAuthorize]
        public void Post(LovViewModel lovViewModel)
        {
            LovDto lovDto = Mapper.Map<LovDto>(lovViewModel);
            _lovService.Update(lovDto);
        }

        [NcAuthorize]
        public void Put(LovViewModel lovViewModel)
        {
            LovDto lovDto = Mapper.Map<LovDto>(lovViewModel);
            _lovService.Add(lovDto);
        }

        [NcAuthorize]
        public void Delete(LovRequest lovRequest)
        {
            // Deletes by the Id taken from the request.
            _lovService.Delete(lovRequest.Id);
        }
    }
}
