/*
 * Pairs a set of shared external credentials with a flag stating whether a Flow password is
 * required.
 */
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Server.Communication.Authentication;

namespace Elberix.Flow.Client.Portal2.Web.Api.Models.Authentication
{
    public class ExternalCredentialsCollection
    {
        public bool FlowPasswordRequired { get; set; }

        public IEnumerable<SharedExternalCredential> ExternalCredentials { get; set; }
    }
}
