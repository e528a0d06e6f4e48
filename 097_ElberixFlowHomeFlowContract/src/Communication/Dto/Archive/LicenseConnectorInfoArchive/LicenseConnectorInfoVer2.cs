/*
 * Describes the second archived shape of a license connector entry, where the names are
 * ConnectorTypeName and ConnectorAssemblyName and IsCustom no longer exists. GetArchiveVersion is
 * how older data reaches it. Version 2 data is read directly, and anything else goes through
 * LicenseConnectorInfoVer1 and is renamed field by field.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;
using System;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.Archive.LicenseConnectorInfoArchive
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
            // Any version other than 2, including a higher one, takes the version 1 path.
            if (jObject.BcVersion() == 2)
            {
                return BcSerializer.DeserializeArchive<LicenseConnectorInfoVer2>(jObject);
            }
            else
            {
                LicenseConnectorInfoVer1 previous = LicenseConnectorInfoVer1.GetArchiveVersion(jObject);
                // IsCustom from version 1 is not carried over.
                return new LicenseConnectorInfoVer2()
                {
                    Species = previous.Species,
                    ConnectorTypeName = previous.TypeName,
                    ConnectorAssemblyName = previous.AssemblyName,
                    IsLicensed = previous.IsLicensed
                };
            }
        }

        /// <summary>
        /// Older data comes in through the static GetArchiveVersion, so this override only throws.
        /// </summary>
        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject)
        {
            throw new NotSupportedException("LicenseConnectorInfoVer2 is not read through this path");
        }
    }
}
