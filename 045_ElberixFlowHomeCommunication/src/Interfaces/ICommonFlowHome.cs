using ElbeRix.Flow.Home.Communication.DC.License.Common;

namespace Elberix.Flow.Home.Communication.Interfaces
{
    /// <summary>
    /// Flow Home interface for common methods.
    /// </summary>
    public interface ICommonFlowHome
    {
        /// <summary>
        /// Retrieves the current time at the server side.
        /// </summary>
        FlowHomeResponse<FlowHomeGetCurrentTimeResponse> GetCurrentTime(
            FlowHomeGetCurrentTimeRequest getCurrentTimeRequest);
    }
}
