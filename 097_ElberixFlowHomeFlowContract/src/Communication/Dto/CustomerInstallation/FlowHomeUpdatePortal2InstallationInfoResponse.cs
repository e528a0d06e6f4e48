/*
 * Empty reply to the Portal2 installation info update; it carries no data beyond the Version 1 set
 * in its constructor.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.CustomerInstallation
{
    /// <summary>
    /// VERSION HISTORY
    /// 1 - Initial version
    /// </summary>
    public class FlowHomeUpdatePortal2InstallationInfoResponse : BcObject
    {
        public FlowHomeUpdatePortal2InstallationInfoResponse()
        {
            Version = 1;
        }
    }
}
