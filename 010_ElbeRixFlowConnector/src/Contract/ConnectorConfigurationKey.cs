using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Connector
{
	/// <summary>
	/// One setting a connector asks for when an instance is configured: its key in the configuration
	/// dictionary, the text shown for it, how it is edited and whether it may stay empty.
	/// </summary>
	public class ConnectorConfigurationKey
	{
		public enum DataType
		{
			String,
			Password,
			Encrypted,
			Binary,
			Enumeration,
			Complex,
			Subsection,
			Binding,
			ButtonWithToggle,
			SectionWrapperTag,
			SectionWrapperSwitch
		}

		public static readonly Dictionary<string, string> YesNoEnumeration = new Dictionary<string, string> { { "Yes", "Yes" }, { "No", "No" } };

		public static bool YesNoEnumerationKeyToBool(string key) => string.Equals(key, "Yes", StringComparison.OrdinalIgnoreCase);

		public ConnectorConfigurationKey(string key, string displayName, DataType type, bool optional)
		{
			Key = key;
			DisplayName = displayName;
			Type = type;
			Optional = optional;
		}

		/// <summary>
		/// A key edited as the given type (a ConnectorConfigurationSubSection for Complex); a null type
		/// marks a value kept for the connector's own use.
		/// </summary>
		public ConnectorConfigurationKey(string key, string displayName, DataType type, Type complexType)
			: this(key, displayName, type, true)
		{
			ComplexType = complexType;
		}

		public ConnectorConfigurationKey(string key, string displayName, bool optional)
			: this(key, displayName, DataType.String, optional)
		{
		}

		public ConnectorConfigurationKey(string key, string displayName, IDictionary<string, string> allowedValues, bool optional = false)
			: this(key, displayName, DataType.Enumeration, optional)
		{
			AllowedValues = allowedValues;
		}

		public string Key { get; }

		public string DisplayName { get; }

		public DataType Type { get; }

		public bool Optional { get; }

		public Type ComplexType { get; }

		public IDictionary<string, string> AllowedValues { get; }
	}
}
