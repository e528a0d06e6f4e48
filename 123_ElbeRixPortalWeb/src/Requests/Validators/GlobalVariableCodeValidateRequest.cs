/*
 * Route-only subclass: POST /globalVariableCodeValidate with the Id and Value of ValidateRequest.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests.Validators
{
    [Route("/globalVariableCodeValidate", "POST")]
    public class GlobalVariableCodeValidateRequest : ValidateRequest
    {
    }
}
