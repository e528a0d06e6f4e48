/*
 * Bound from a POST to /parameterization; carries one string.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Models
{
    [Route("/parameterization", "POST")]
    public class ParameterizationViewModel
    {
        public string String { get; set; }
    }
}
