/*
 * Declares crash report submission, which returns the report response or a FlowHomeFailure.
 */
using ElbeRix.Flow.Home.Communication.DC.CrashReport;

namespace Elberix.Flow.Home.Communication.Interfaces
{
    public interface ICrashReportFlowHome
    {
        FlowHomeResponse<FlowHomeCrashReportResponse> CreateStudioCrashReport(FlowHomeCreateStudioCrashReportRequest cloudCreateStudioCrashReportRequest);
    }
}
