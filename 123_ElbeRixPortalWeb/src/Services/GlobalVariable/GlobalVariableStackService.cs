/*
 * Maps global-variable HTTP requests onto IGlobalVariableService, converting between view models
 * and DTOs with AutoMapper. GET /globalVariable lists all variables and has no authorization
 * attribute, while paging, update, add and delete each require NcAuthorize. Note the verbs: POST
 * with a view model calls Update, and PUT with the same type calls Add, so swapping them changes
 * the behaviour.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NServiceKit.ServiceInterface;
using AutoMapper;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.DTO.GlobalVariable;
using ElbeRix.Portal.Services.GlobalVariable;
using ElbeRix.Portal.Web.Helpers;
using ElbeRix.Portal.Web.Models.GlobalVariable;
using ElbeRix.Portal.Web.Requests;

namespace ElbeRix.Portal.Web.Services.GlobalVariable
{
    public class GlobalVariableStackService : Service
    {
        private readonly IGlobalVariableService _globalVariableService;

        public GlobalVariableStackService(IGlobalVariableService globalVariableService)
        {
            if (globalVariableService == null)
            {
                throw new ArgumentNullException("globalVariableService");
            }

            _globalVariableService = globalVariableService;
        }

        /// <summary>
        /// The request's Id is not used, and every variable is returned.
        /// </summary>
        public IEnumerable<GlobalVariableViewModel> Get(AllGlobalVariableRequest globalVariableRequest)
        {
            return _globalVariableService.Get().Select(Mapper.Map<GlobalVariableViewModel>).ToList();
        }

        [NcAuthorize]
        public GlobalVariableResultViewModel Post(GlobalVariablePaginationRequest request)
        {
            // The paging fields inherited from PaginationViewModel are copied into a PaginationDto
            // before the paged query runs.
            var pagination = Mapper.Map<PaginationDto>(request);
            return Mapper.Map<GlobalVariableResultViewModel>(_globalVariableService.Get(pagination));
        }

        [NcAuthorize]
        public void Post(GlobalVariableViewModel globalVariableViewModel)
        {
            var globalVariableDto = Mapper.Map<GlobalVariableDto>(globalVariableViewModel);
            _globalVariableService.Update(globalVariableDto);
        }

        [NcAuthorize]
        public void Put(GlobalVariableViewModel globalVariableViewModel)
        {
            var globalVariableDto = Mapper.Map<GlobalVariableDto>(globalVariableViewModel);
            _globalVariableService.Add(globalVariableDto);
        }

        [NcAuthorize]
        public void Delete(GlobalVariableRequest globalVariableRequest)
        {
            // Only the Id bound from the DELETE path is used.
            _globalVariableService.Delete(globalVariableRequest.Id);
        }   
    }
}
