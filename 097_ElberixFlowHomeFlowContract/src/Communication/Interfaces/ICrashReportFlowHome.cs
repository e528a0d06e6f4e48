/*
 * Service contract for filing a studio crash report, returning its result in a FlowHomeResponse.
 */
using Elberix.FlowHome.Flow.Contract.Communication.Dto.CrashReport;

namespace Elberix.FlowHome.Flow.Contract.Communication.Interfaces
{
    public interface ICrashReportFlowHome
    {
        FlowHomeResponse<FlowHomeCrashReportResponse> CreateStudioCrashReport(FlowHomeCreateStudioCrashReportRequest cloudCreateStudioCrashReportRequest);
    }
}
