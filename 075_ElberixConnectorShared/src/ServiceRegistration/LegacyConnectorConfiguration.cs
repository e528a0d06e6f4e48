/*
 * A named set of configuration settings stored as string pairs, in the service registration
 * namespace.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Elberix.Connector.Shared.ServiceRegistration
{
	[DataContract(Namespace = Constants.Namespaces.ServiceRegistrationNamespace, IsReference = true)]
	public class LegacyConnectorConfiguration : IExtensibleDataObject
	{
		[DataMember]
		public string Name { get; set; }
		/// <summary>
		/// A Dictionary rejects duplicate keys, so each setting name appears at most once.
		/// </summary>
		[DataMember]
		public Dictionary<string, string> Configuration { get; set; }
		public ExtensionDataObject ExtensionData { get; set; }
	}
}
