/*
 * Pairs a license certificate file that is already serialized to a string with its Signature
 * string. Nothing here checks that the two match, and Version is 1.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content
{
    /// <summary>
    /// VERSION HISTORY
    /// 1 - Initial version
    /// </summary>
    public class LicenseCertificateFileSigned : BcObject
    {
        public LicenseCertificateFileSigned()
        {
            Version = 1;
        }

        public string LicenseCertificateFileSerialized { get; set; }

        public string Signature { get; set; }
    }
}
