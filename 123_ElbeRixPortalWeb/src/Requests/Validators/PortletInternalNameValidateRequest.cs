/*
 * POST /portletInternalNameValidate binding with the inherited Id and Value.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests.Validators
{
    [Route("/portletInternalNameValidate", "POST")]
    public class PortletInternalNameValidateRequest : ValidateRequest
    {
    }
}
