/*
 * Describes one connector in a license: its species, display name, type and assembly names, and
 * whether it is licensed. FlowServerUsageRights keeps a list of these. Reading an older stored
 * form and writing one for an older version both go through the archive mapping extension, and the
 * constructor marks new instances as Version 3.
 */
using Elberix.FlowHome.Flow.Contract.Communication.Dto.Archive;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content
{
    /// <summary>
    /// VERSION HISTORY
    /// 1 - Initial version
    /// 2 - Converting FlowServerUsageRights
    /// 3 - Updated converter
    /// </summary>
    public class LicenseConnectorInfo : BcObject, IDcSerializable
    {
        public LicenseConnectorInfo()
        {
            Version = 3;
        }

        public string Species { get; set; }

        public string DisplayName { get; set; }

        public string ConnectorTypeName { get; set; }

        public string ConnectorAssemblyName { get; set; }

        public bool IsLicensed { get; set; }

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject)
        {
            return Archive._SerializationExtension.LicenseConnectorInfoSerializationExtension.MapFromPreviousVersion(this, jObject);
        }

        public object ToPreviousVersion(int version)
        {
            return Archive._SerializationExtension.LicenseConnectorInfoSerializationExtension.MapToPreviousVersion(this, version);
        }
    }
}
