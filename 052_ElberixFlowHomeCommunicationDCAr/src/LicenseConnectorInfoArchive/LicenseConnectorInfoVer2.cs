/*
 * Holds version 2 of the archived connector info record, under a different type name and assembly
 * from version 1. GetArchiveVersion deserializes version 2 directly. Any other version is read
 * with the version 1 layout and then converted.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace Elberix.Flow.Home.Communication.DC.Archive.LicenseConnectorInfoArchive
{
    public class LicenseConnectorInfoVer2 : BcObject
    {
        public LicenseConnectorInfoVer2()
        {
            Version = 2;
            TypeFullName = "ElbeRix.Flow.Home.Communication.DC.License.Content.LicenseConnectorInfo";
            AssemblyName = "ElbeRix.Flow.Home.Communication.DC";
        }

        public string Species { get; set; }
        public string ConnectorTypeName { get; set; }
        public string ConnectorAssemblyName { get; set; }
        public bool IsLicensed { get; set; }
        public static LicenseConnectorInfoVer2 GetArchiveVersion(BcJObject jObject)
        {
            if (jObject.BcVersion() == 2)
            {
                return BcSerializer.DeserializeArchive<LicenseConnectorInfoVer2>(jObject);
            }
            // Version 1's TypeName and AssemblyName become ConnectorTypeName and
            // ConnectorAssemblyName. IsCustom has no version 2 field and is dropped.
            var v1 = LicenseConnectorInfoVer1.GetArchiveVersion(jObject);
            return new LicenseConnectorInfoVer2()
            {
                Species = v1.Species,
                ConnectorTypeName = v1.TypeName,
                ConnectorAssemblyName = v1.AssemblyName,
                IsLicensed = v1.IsLicensed,
            };
        }
    }
}
