/*
 * Pairs a flag for whether a Flow password is required with an enumerable of shared external
 * credentials.
 */
using ElbeRix.Flow.Communication.DC.Authentication;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels
{
    public class WebExternalCredentialsCollection
    {
        public bool FlowPasswordRequired { get; set; }
        public IEnumerable<SharedExternalCredential> ExternalCredentials { get; set; }
    }
}
