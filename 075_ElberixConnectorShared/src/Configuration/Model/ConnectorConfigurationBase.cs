using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using Elberix.Connector.Shared.Configuration.Model.Attributes;

namespace Elberix.Connector.Shared.Configuration.Model
{
	/// <summary>
	/// Base of every connector configuration: the shared fields, and the user-configurable
	/// properties (marked with <see cref="UserConfigurableAttribute"/>) that a subclass adds.
	/// </summary>
	[DataContract(Namespace = Constants.Namespaces.ConfigurationNamespace, IsReference = true)]
	public abstract class ConnectorConfigurationBase : IConnectorConfiguration, IExtensibleDataObject
	{
		[DataMember]
		public Guid Id { get; set; }

		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public string Description { get; set; }

		[DataMember]
		public Guid? ParentId { get; set; }

		[DataMember]
		public string Tags { get; set; }

		/// <summary>The kind of system the connector talks to.</summary>
		public virtual string Species => null;

		public virtual bool RequiresAuthentication => false;

		[DataMember]
		public Authentication.IClientAuthentication RuntimeClientAuthentication { get; set; }

		[DataMember]
		public Authentication.IClientAuthentication DesignTimeClientAuthentication { get; set; }

		public ExtensionDataObject ExtensionData { get; set; }

		/// <summary>
		/// Takes over the values of a configuration from the older connector generation; false when
		/// nothing could be taken over.
		/// </summary>
		/// <summary>Runs with another user name than the configured one (credential tests, Flow user runs).</summary>
		public virtual void OverrideUsername(string overrideUsername)
		{
		}

		/// <summary>Runs with another password than the configured one.</summary>
		public virtual void OverridePassword(string overridePassword)
		{
		}

		protected virtual bool PopulateFromLegacyConfiguration(string name, Dictionary<string, string> configDictionary) => false;

		/// <summary>
		/// The user-configurable values, keyed by their <see cref="UserConfigurableAttribute"/> ids
		/// (the inverse of <see cref="FromDictionary{T}"/>).
		/// </summary>
		public Dictionary<Guid, string> ToDictionary()
		{
			var values = new Dictionary<Guid, string>();
			foreach (var property in GetType().GetProperties())
			{
				var attribute = property.GetCustomAttribute<UserConfigurableAttribute>();
				if (attribute == null || !property.CanRead)
					continue;
				var value = property.GetValue(this);
				values[attribute.Id] = value == null ? null : TypeDescriptor.GetConverter(property.PropertyType).ConvertToInvariantString(value);
			}
			return values;
		}

		/// <summary>
		/// Builds a configuration from values keyed by the <see cref="UserConfigurableAttribute"/> ids
		/// of its properties; properties without a value keep their defaults.
		/// </summary>
		public static T FromDictionary<T>(Dictionary<Guid, string> values) where T : ConnectorConfigurationBase, new()
		{
			var configuration = new T();
			foreach (var property in typeof(T).GetProperties())
			{
				var attribute = property.GetCustomAttribute<UserConfigurableAttribute>();
				if (attribute == null || !property.CanWrite || values == null || !values.TryGetValue(attribute.Id, out var value))
					continue;
				property.SetValue(configuration, TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString(value));
			}
			return configuration;
		}
	}
}
