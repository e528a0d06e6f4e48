using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Elberix.Connector.Shared.Configuration
{
	/// <summary>
	/// What happened to a configuration. Add, Update and Delete come from this service; Create,
	/// Created and Deleted from a partner or the configuration pages.
	/// </summary>
	public enum ConfigurationChange
	{
		Add,
		Create,
		Created,
		Update,
		Delete,
		Deleted
	}

	/// <summary>
	/// A connector configuration as it travels to and from the partners: its values keyed by
	/// configuration element, and the client authentications by property name.
	/// </summary>
	[DataContract(Namespace = Constants.Namespaces.ConfigurationNamespace, IsReference = true)]
	public class RawConfiguration : IExtensibleDataObject
	{
		[DataMember]
		public Guid Id { get; set; }

		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public string Species { get; set; }

		[DataMember]
		public string Description { get; set; }

		[DataMember]
		public string Tags { get; set; }

		[DataMember]
		public Guid ConnectorServiceId { get; set; }

		[DataMember]
		public Dictionary<Guid, string> Configuration { get; set; }

		[DataMember]
		public bool RequiresAuthentication { get; set; }

		[DataMember]
		public Dictionary<string, string> RuntimeClientAuthentication { get; set; }

		[DataMember]
		public string RuntimeAuthenticationType { get; set; }

		[DataMember]
		public Dictionary<string, string> DesignTimeClientAuthentication { get; set; }

		[DataMember]
		public string DesignTimeAuthenticationType { get; set; }

		public ExtensionDataObject ExtensionData { get; set; }
	}

	[DataContract(Namespace = Constants.Namespaces.ConfigurationNamespace, IsReference = true)]
	public class ConfigurationSynchronizationRequestMessage : MessageBase
	{
		[DataMember]
		public ConfigurationChange Change { get; set; }

		[DataMember]
		public RawConfiguration RawConfiguration { get; set; }

		[DataMember]
		public string ChangedBy { get; set; }
	}

	[DataContract(Namespace = Constants.Namespaces.ConfigurationNamespace, IsReference = true)]
	public class ConfigurationSynchronizationResponseMessage : ResponseMessageBase
	{
		[DataMember]
		public ConfigurationChange Change { get; set; }

		[DataMember]
		public Guid ConfigurationId { get; set; }

		/// <summary>Why the configuration was refused; empty when it was stored.</summary>
		[DataMember]
		public List<string> ValidationErrors { get; set; } = new List<string>();
	}
}
