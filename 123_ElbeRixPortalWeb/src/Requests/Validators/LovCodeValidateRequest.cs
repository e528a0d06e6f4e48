/*
 * POST /lovCodeValidate binding; all fields inherited from ValidateRequest.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests.Validators
{
    [Route("/lovCodeValidate", "POST")]
    public class LovCodeValidateRequest : ValidateRequest
    {
    }
}
