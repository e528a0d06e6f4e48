using System;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace ElbeRix.Flow.Home.Communication.DC.PineCode
{
    /// <summary>
    /// Derives from FlowHomeRequest although it is a response, so it carries ResponseMapping as
    /// well.
    /// </summary>
    public class FlowHomeServerPinResponse : FlowHomeRequest
    {
        public FlowHomeServerPinResponse()
        {
            Version = 1;
        }

        /// <summary>
        /// The pineService response for a ServerPinRequest (send by flow to home)
        /// </summary>
        public string PineCode { get; set; }
    }
}
