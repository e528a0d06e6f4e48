/*
 * Exposes a single current-time call by delegating it unchanged to a FlowHomeRemoteCommon client
 * created once in the constructor.
 */
using Microsoft.Extensions.Logging;
using ElbeRix.Flow.Home.Communication.DC.License.Common;
using Elberix.Flow.Home.Communication;
using Elberix.Framework.Common;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Home.Client.Common
{
public class RemoteCommonWrapper
{
    /// <summary>
    /// Built once per wrapper and reused for every call, so all calls share one address, version
    /// and logger.
    /// </summary>
    private FlowHomeRemoteCommon FlowHomeRemoteCommon { get; }

    public RemoteCommonWrapper(string flowHomeAddress, NcAssemblyVersion clientVersion, ILogger logger)
    {
        this.FlowHomeRemoteCommon = new FlowHomeRemoteCommon(flowHomeAddress, clientVersion, logger);
    }

    /// <summary>
    /// Returns the inner client's response as is.
    /// </summary>
    public FlowHomeResponse<FlowHomeGetCurrentTimeResponse> GetCurrentTime(
        FlowHomeGetCurrentTimeRequest getCurrentTimeRequest) =>
        this.FlowHomeRemoteCommon.GetCurrentTime(getCurrentTimeRequest);
}
}
