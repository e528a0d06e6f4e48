/*
 * Abstract base for the usage rights variants. Its protected constructor sets no Version, so the
 * two subclasses each set their own.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content
{
    /// <summary>
    /// VERSION HISTORY
    /// 1 - Initial version
    /// </summary>
    public abstract class UsageRights : BcObject
    {
        protected UsageRights()
        {
        }
    }
}
