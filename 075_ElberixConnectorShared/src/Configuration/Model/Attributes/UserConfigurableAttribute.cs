using System;

namespace Elberix.Connector.Shared.Configuration.Model.Attributes
{
	/// <summary>
	/// Marks a configuration property the user sets; Id is the key it travels under.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class UserConfigurableAttribute : Attribute
	{
		public UserConfigurableAttribute(string id, int order, string displayName = null, bool isOptional = false)
		{
			Id = Guid.Parse(id);
			Order = order;
			DisplayName = displayName;
			IsOptional = isOptional;
		}

		public Guid Id { get; }

		public int Order { get; }

		public string DisplayName { get; }

		public bool IsOptional { get; }
	}

	/// <summary>
	/// One value the user may pick for a property.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
	public class AllowedValueAttribute : Attribute
	{
		public AllowedValueAttribute(string displayName, string key = null)
		{
			DisplayName = displayName;
			Key = key ?? displayName;
		}

		public string DisplayName { get; }

		public string Key { get; }
	}

	/// <summary>
	/// How a property is shown and sent (text when absent).
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class ConfigurationDataTypeAttribute : Attribute
	{
		public ConfigurationDataTypeAttribute(ConnectorConfigurationKey.DataType dataType)
		{
			DataType = dataType;
		}

		public ConnectorConfigurationKey.DataType DataType { get; }
	}
}
