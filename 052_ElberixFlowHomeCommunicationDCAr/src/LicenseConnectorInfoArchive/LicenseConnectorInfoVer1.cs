/*
 * Holds version 1 of an archived connector info record. GetArchiveVersion deserializes whatever
 * object it gets into this shape without checking its version or type name.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace Elberix.Flow.Home.Communication.DC.Archive.LicenseConnectorInfoArchive
{
    public class LicenseConnectorInfoVer1 : BcObject
    {
        public LicenseConnectorInfoVer1()
        {
            Version = 1;
            TypeFullName = "ElbeRix.License.Connector.LicenseConnectorInfo";
        }

        public string Species { get; set; }
        public string TypeName { get; set; }
        public string AssemblyName { get; set; }
        public bool IsCustom { get; set; }
        public bool IsLicensed { get; set; }
        public static LicenseConnectorInfoVer1 GetArchiveVersion(BcJObject jObject)
        {
            // With no check, LicenseConnectorInfoVer2 can route every non-2 version through here.
            return BcSerializer.DeserializeArchive<LicenseConnectorInfoVer1>(jObject);
        }
    }
}
