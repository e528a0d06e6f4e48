/*
 * Sign-in input: the first four values become query parameters, and Credentials is sent as the
 * JSON body.
 */
using System.Collections.Generic;
namespace ElbeRix.Portal.Web.Models
{
    public class AuthenticationViewModel
    {
        public string UserName { get; set; }
        public string Environment { get; set; }
        public string Language { get; set; }
        public bool Anonymous { get; set; }
        public IList<CredentialViewModel> Credentials { get; set; }
    }
}
