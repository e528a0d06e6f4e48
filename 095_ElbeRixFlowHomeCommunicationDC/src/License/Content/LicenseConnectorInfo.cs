/*
 * Version 3 record describing one connector: its species, display name, type name, assembly name
 * and licensed flag. Both conversions, from older archives and back to older versions, are handed
 * to LicenseConnectorInfoSerializationExtension, which receives this instance.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;
using ElbeRix.Flow.Home.Communication.DC._SerializationExtension;

namespace ElbeRix.Flow.Home.Communication.DC.License.Content
{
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
			return LicenseConnectorInfoSerializationExtension.MapFromPreviousVersion(this, jObject);
		}

		public object ToPreviousVersion(int version)
		{
			return LicenseConnectorInfoSerializationExtension.MapToPreviousVersion(this, version);
		}
	}
}
