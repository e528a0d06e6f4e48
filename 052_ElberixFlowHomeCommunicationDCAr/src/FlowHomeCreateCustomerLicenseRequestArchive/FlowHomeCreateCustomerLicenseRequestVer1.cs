/*
 * Holds version 1 of the archived request to create a customer license. It carries domain and
 * machine names, a string-to-int response mapping and a flow version string. GetArchiveVersion
 * checks only the version number, not the type name, so any version 1 record is deserialized into
 * this shape.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Elberix.Flow.Home.Communication.DC.Archive.FlowHomeCreateCustomerLicenseRequestArchive
{
    public class FlowHomeCreateCustomerLicenseRequestVer1 : BcObject
    {
        public FlowHomeCreateCustomerLicenseRequestVer1()
        {
            Version = 1;
            TypeFullName = "ElbeRix.Flow.Home.Communication.DC.License.Flow.FlowHomeCreateCustomerLicenseRequest";
            AssemblyName = "ElbeRix.Flow.Home.Communication.DC";
        }

        public string DomainName { get; set; }
        public string MachineName { get; set; }
        public Dictionary<string, int> ResponseMapping { get; set; }
        public string FlowVersion { get; set; }

        public static FlowHomeCreateCustomerLicenseRequestVer1 GetArchiveVersion(BcJObject jObject)
        {
            if (jObject.BcVersion() == 1)
            {
                return BcSerializer.DeserializeArchive<FlowHomeCreateCustomerLicenseRequestVer1>(jObject);
            }

            // Any other version ends here; the message names the object's type and its version
            // number.
            throw new SerializationException(string.Format("Object {0} in version {1}", jObject.BcType(), jObject.BcVersion()));
        }
    }
}
