/*
 * Holds the settings that MetadataManager and SerializerManager read during a WSDL import. The
 * constructor selects Auto serialization, unwrapped messages and no switch to XmlSerializer for
 * HTTP bindings.
 */
using System.ServiceModel.Description;

namespace ElbeRix.Flow.ApiConnector.WebServiceApi.Compile
{
	public class WcfImportOptions
	{
		public WcfImportOptions()
		{
			Wrapped = false;
			Serializer = WcfSerializerType.Auto;
			UseXmlSerializerIfMetadataContainsWebHttpBinding = false;
		}

		public bool Wrapped { get; set; }

		public WcfSerializerType Serializer { get; set; }

		public bool UseXmlSerializerIfMetadataContainsWebHttpBinding { get; set; }

		/// <summary>
		/// Not set by the constructor, so it keeps the enum's default value until a caller assigns
		/// it.
		/// </summary>
		public ServiceContractGenerationOptions ServiceContractGenerationOptions { get; set; }

		public bool UseXmlSerializerForFaults { get; set; }
	}
}
