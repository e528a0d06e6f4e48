/*
 * Carries the WSDL address and metadata-exchange credentials used for connector generation.
 */
using System;
using System.Net;

namespace ElbeRix.Flow.Connector.WebService
{
    public class WsdlInfo
    {
        public Uri UriToWsdl { get; set; }
        public ICredentials MexHttpCredentials { get; set; }
    }
}
