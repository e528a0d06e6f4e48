/*
 * Reply to a crash report request that holds only the EmailSent flag, with Version fixed at 1 by
 * the constructor.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.CrashReport
{
    /// <summary>
    /// VERSION HISTORY
    /// 1 - Initial version
    /// </summary>
    public class FlowHomeCrashReportResponse : BcObject
    {
        public FlowHomeCrashReportResponse()
        {
            Version = 1;
        }

        public bool EmailSent { get; set; }
    }
}
