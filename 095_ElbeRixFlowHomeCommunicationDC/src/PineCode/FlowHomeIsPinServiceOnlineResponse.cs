using System;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace ElbeRix.Flow.Home.Communication.DC.PineCode
{
    /// <summary>
    /// Derives from FlowHomeRequest although it is a response, so it also carries ResponseMapping.
    /// </summary>
    public class FlowHomeIsPinServiceOnlineResponse : FlowHomeRequest
    {
        public FlowHomeIsPinServiceOnlineResponse()
        {
            Version = 1;
        }

        /// <summary>
        /// is Pinservice online from Flow server's point of view.
        /// </summary>
        public bool IsOnline { get; set; }
    }
}
