/*
 * Provides the current-time call of ICommonFlowHome by passing each request to the inherited Post
 * method under the operation name "GetCurrentTime". Address, client version and logging are all
 * handled by FlowHomeRemoteBase.
 */
using Microsoft.Extensions.Logging;
using ElbeRix.Flow.Home.Communication.DC;
using ElbeRix.Flow.Home.Communication.DC.License.Common;
using Elberix.Flow.Home.Communication;
using Elberix.Flow.Home.Communication.Interfaces;
using Elberix.Framework.Common;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Home.Client
{
    public class FlowHomeRemoteCommon : FlowHomeRemoteBase, ICommonFlowHome
    {
        /// <summary>
        /// Adds no state of its own; all three arguments go straight to the base class.
        /// </summary>
        public FlowHomeRemoteCommon(string flowHomeAddress, NcAssemblyVersion clientComponentVersion, ILogger logger) :
            base(flowHomeAddress, clientComponentVersion, logger)
        {
        }

        /// <summary>
        /// The type argument sets the response type that Post returns.
        /// </summary>
        public FlowHomeResponse<FlowHomeGetCurrentTimeResponse> GetCurrentTime(FlowHomeGetCurrentTimeRequest getCurrentTimeRequest)
        => this.Post<FlowHomeGetCurrentTimeResponse>("GetCurrentTime", getCurrentTimeRequest);
    }
}
