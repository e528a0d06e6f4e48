/*
 * Holds version 1 of the archived request to create a demo license. It carries domain and machine
 * names, a motherboard id, a string-to-int response mapping and a flow version string.
 * GetArchiveVersion checks only the version number, not the type name, before deserializing a
 * version 1 record into this shape.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Elberix.Flow.Home.Communication.DC.Archive.FlowHomeCreateDemoLicenseRequestArchive
{
    public class FlowHomeCreateDemoLicenseRequestVer1 : BcObject
    {
        public FlowHomeCreateDemoLicenseRequestVer1()
        {
            Version = 1;
            TypeFullName = "ElbeRix.Flow.Home.Communication.DC.License.Flow.FlowHomeCreateDemoLicenseRequest";
            AssemblyName = "ElbeRix.Flow.Home.Communication.DC";
        }

        public string DomainName { get; set; }
        public string MachineName { get; set; }
        public string MotherBoardId { get; set; }
        public Dictionary<string, int> ResponseMapping { get; set; }
        public string FlowVersion { get; set; }

        public static FlowHomeCreateDemoLicenseRequestVer1 GetArchiveVersion(BcJObject jObject)
        {
            if (jObject.BcVersion() == 1)
            {
                return BcSerializer.DeserializeArchive<FlowHomeCreateDemoLicenseRequestVer1>(jObject);
            }

            // Any other version throws here, for example version 2 gives "Object <type> in version
            // 2".
            throw new SerializationException(string.Format("Object {0} in version {1}", jObject.BcType(), jObject.BcVersion()));
        }
    }
}
