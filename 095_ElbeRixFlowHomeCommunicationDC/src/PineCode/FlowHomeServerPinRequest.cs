/*
 * Request that sends a single server address string, at Version 1, on the FlowHomeRequest base.
 */
using System;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace ElbeRix.Flow.Home.Communication.DC.PineCode
{
    public class FlowHomeServerPinRequest : FlowHomeRequest
    {
        public FlowHomeServerPinRequest()
        {
            Version = 1;
        }

        public string ServerAddress { get; set; }
    }
}
