/*
 * Answers whether a global variable code exists by passing the request's Value to
 * IGlobalVariableService.Exists, for callers that need a form field checked.
 */
using NServiceKit.ServiceInterface;
using ElbeRix.Portal.Services.GlobalVariable;
using ElbeRix.Portal.Web.Helpers;
using ElbeRix.Portal.Web.Requests.Validators;
using System;

namespace ElbeRix.Portal.Web.Services.Validators
{
    [NcAuthorize]
    public class GlobalVariableCodeValidateStackService : Service
    {
        private readonly IGlobalVariableService _globalVariableService;

        public GlobalVariableCodeValidateStackService(IGlobalVariableService globalVariableService)
        {
            if (globalVariableService == null)
                throw new ArgumentNullException("globalVariableService");

            _globalVariableService = globalVariableService;
        }

        public bool Post(GlobalVariableCodeValidateRequest request)
        {
            // Returns the service's result as given: true when the code is already taken.
            return _globalVariableService.Exists(request.Value);
        }
    }
}
