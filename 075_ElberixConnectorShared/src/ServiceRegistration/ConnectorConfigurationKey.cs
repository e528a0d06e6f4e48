/*
 * Describes one configuration setting a connector declares: its id, an optional ParentId, a type
 * string, a label, whether it may be omitted, its allowed values, its position and its default
 * value.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Elberix.Connector.Shared.ServiceRegistration
{
	[DataContract(Namespace = Constants.Namespaces.ServiceRegistrationNamespace, IsReference = true)]
	public class ConnectorConfigurationKey : IExtensibleDataObject
	{
		[DataMember]
		public Guid Id { get; set; }
		[DataMember]
		public Guid? ParentId { get; set; }
		[DataMember]
		public string Type { get; set; }
		[DataMember]
		public string DisplayName { get; set; }
		[DataMember]
		public bool Optional { get; set; }
		/// <summary>
		/// A list of string pairs keeps the given order and allows repeated keys, which a
		/// dictionary would not.
		/// </summary>
		[DataMember]
		public List<KeyValuePair<string, string>> AllowedValues { get; set; }
		[DataMember]
		public int Order { get; set; }
		[DataMember]
		public string DefaultValue { get; set; }
        public ExtensionDataObject ExtensionData { get; set; }
	}
}
