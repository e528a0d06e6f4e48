/*
 * Describes the first archived shape of a license connector entry, which names the connector with
 * TypeName and AssemblyName and also carries IsCustom. It ends the upgrade chain:
 * LicenseConnectorInfoVer2 reads version 1 data through GetArchiveVersion, and
 * GetFromPreviousVersion always throws because no earlier shape exists.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;
using System;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.Archive.LicenseConnectorInfoArchive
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

        /// <summary>
        /// No version test is made here; jObject is read as this shape whatever it holds.
        /// </summary>
        public static LicenseConnectorInfoVer1 GetArchiveVersion(BcJObject jObject)
        {
            LicenseConnectorInfoVer1 previous = BcSerializer.DeserializeArchive<LicenseConnectorInfoVer1>(jObject);

            return previous;

        }

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject)
        {
            throw new NotSupportedException("LicenseConnectorInfoVer1 has no previous version");
        }
    }
}
