/*
 * Answers whether a value-list code exists by passing the request's Value to
 * ILovCodeValidateService.Exists, for callers that need a form field checked.
 */
using NServiceKit.ServiceInterface;
using ElbeRix.Portal.Services.Lov;
using ElbeRix.Portal.Web.Helpers;
using ElbeRix.Portal.Web.Requests.Validators;
using System;

namespace ElbeRix.Portal.Web.Services.Validators
{
    [NcAuthorize]
    public class LovCodeValidateStackService : Service
    {
        private readonly ILovCodeValidateService _lovCodeValidateService;

        public LovCodeValidateStackService(ILovCodeValidateService lovCodeValidateService)
        {
            if (lovCodeValidateService == null)
                throw new ArgumentNullException("lovCodeValidateService");

            _lovCodeValidateService = lovCodeValidateService;
        }

        public bool Post(LovCodeValidateRequest request)
        {
            // Returns the service's bool unchanged. Any check on empty or null values is left to
            // the service.
            return _lovCodeValidateService.Exists(request.Value);
        }
    }
}
