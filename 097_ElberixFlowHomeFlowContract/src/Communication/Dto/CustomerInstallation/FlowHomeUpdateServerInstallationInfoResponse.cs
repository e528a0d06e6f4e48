/*
 * Empty reply to the server installation info update; it carries no data beyond the Version 1 set
 * in its constructor.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.CustomerInstallation
{
    /// <summary>
    /// VERSION HISTORY
    /// 1 - Initial version
    /// </summary>
    public class FlowHomeUpdateServerInstallationInfoResponse : BcObject
    {
        public FlowHomeUpdateServerInstallationInfoResponse()
        {
            Version = 1;
        }
    }
}
