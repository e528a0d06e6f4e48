/*
 * Response carrying a ServerUrl string; it derives from FlowHomeRequest, so it also inherits
 * ResponseMapping.
 */
using System;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace ElbeRix.Flow.Home.Communication.DC.PineCode
{
    public class FlowHomeServerAddressResponse : FlowHomeRequest
    {
        public FlowHomeServerAddressResponse()
        {
            Version = 1;
        }


        public string ServerUrl { get; set;}
    }
}
