using Microsoft.Extensions.Logging;
using Elberix.FlowHome.Flow.Contract.Communication;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.CrashReport;

namespace ElbeRix.Flow.Home.Client
{
  /// <summary>
  /// Flowhome remote block
  /// </summary>
  public class FlowHomeRemoteCrashReport : FlowHomeRemoteBase
  {
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="flowHomeAddress"></param>
    /// <param name="logger"></param>
    public FlowHomeRemoteCrashReport(string flowHomeAddress, ILogger logger) : base(flowHomeAddress, logger)
    {
    }

    /// <summary>
    /// Create crash report
    /// </summary>
    /// <param name="cloudCreateStudioCrashReportRequest"></param>
    /// <returns></returns>
    public FlowHomeResponse<FlowHomeCrashReportResponse> CreateStudioCrashReport(FlowHomeCreateStudioCrashReportRequest cloudCreateStudioCrashReportRequest)
    {
      // The api method name must match the endpoint name on the service.
      return Post<FlowHomeCrashReportResponse>("CreateStudioCrashReport", cloudCreateStudioCrashReportRequest);
    }
  }
}
