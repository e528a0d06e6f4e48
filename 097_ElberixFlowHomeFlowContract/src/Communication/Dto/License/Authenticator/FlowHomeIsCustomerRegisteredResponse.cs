/*
 * Reply to the registration check. IsRegistered holds the bool default of false until the sender
 * sets it, and Version is 1.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Authenticator
{
    /// <summary>
    /// VERSION HISTORY
    /// 1 - Initial version
    /// </summary>
    public class FlowHomeIsCustomerRegisteredResponse : BcObject
    {
        public FlowHomeIsCustomerRegisteredResponse()
        {
            Version = 1;
        }

        public bool IsRegistered { get; set; }
    }
}
