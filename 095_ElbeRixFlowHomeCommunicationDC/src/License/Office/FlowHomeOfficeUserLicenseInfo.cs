/*
 * One entry in the Office user license list: the user's license key, name, email and license type.
 */
using System;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace ElbeRix.Flow.Home.Communication.DC.License.Office
{
    public class FlowHomeOfficeUserLicenseInfo : BcObject
    {
        public FlowHomeOfficeUserLicenseInfo()
        {
            Version = 1;
        }

        public Guid UserLicenseKey { get; set; }
        public string UserName { get; set; }
        public string UserEmail { get; set; }
        public string LicenseType { get; set; }
    }
}
