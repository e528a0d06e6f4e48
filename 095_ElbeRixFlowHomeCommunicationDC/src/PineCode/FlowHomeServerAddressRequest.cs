/*
 * Request that carries only a PineCode string, at Version 1, on the FlowHomeRequest base.
 */
using System;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace ElbeRix.Flow.Home.Communication.DC.PineCode
{
    public class FlowHomeServerAddressRequest : FlowHomeRequest
    {
        public FlowHomeServerAddressRequest()
        {
            Version = 1;
        }


        public string PineCode { get; set; }
    }
}
