/*
 * Request asking whether the pin service is online; it has no fields beyond Version.
 */
using System;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace ElbeRix.Flow.Home.Communication.DC.PineCode
{
    public class FlowHomeIsPinServiceOnlineRequest : FlowHomeRequest
    {
        public FlowHomeIsPinServiceOnlineRequest()
        {
            Version = 1;
        }
    }
}
