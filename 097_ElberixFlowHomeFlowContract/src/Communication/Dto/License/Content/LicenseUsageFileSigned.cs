/*
 * Pairs a usage file that is already serialized to a string with its Signature string. Nothing
 * here checks that they match, and Version is 1.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content
{
    /// <summary>
    /// VERSION HISTORY
    /// 1 - Initial version
    /// </summary>
    public class LicenseUsageFileSigned : BcObject
    {
        public LicenseUsageFileSigned()
        {
            Version = 1;
        }

        public string LicenseUsageFileSerialized { get; set; }

        public string Signature { get; set; }
    }
}
