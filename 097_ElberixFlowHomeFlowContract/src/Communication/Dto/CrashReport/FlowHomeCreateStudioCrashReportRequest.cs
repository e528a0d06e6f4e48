/*
 * Request that carries a studio crash report as one Data string on top of the shared
 * FlowHomeRequest base. The constructor sets Version 1.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.CrashReport
{
    /// <summary>
    /// VERSION HISTORY
    /// 1 - Initial version
    /// </summary>
    public class FlowHomeCreateStudioCrashReportRequest : FlowHomeRequest
    {
        public FlowHomeCreateStudioCrashReportRequest()
        {
            Version = 1;
        }

        public string Data { get; set; }
    }
}
