using System;
using System.Collections.Generic;

namespace Elberix.Connector.Shared.Configuration.Model
{
	/// <summary>
	/// One user-configurable element of a configuration type, as announced to a partner at
	/// registration: a typed field, or a choice among EnumerationValues.
	/// </summary>
	public class ConnectorConfigurationKey
	{
		public enum DataType
		{
			Text,
			Password,
			Hidden,
			SubSection,
			JsonObject,
			SelectOne,
			SelectMany
		}

		public ConnectorConfigurationKey(Guid id, string displayName, DataType type, bool optional)
		{
			Id = id;
			DisplayName = displayName;
			Type = type;
			Optional = optional;
		}

		public ConnectorConfigurationKey(Guid id, string displayName, List<KeyValuePair<string, string>> enumerationValues, bool optional)
			: this(id, displayName, DataType.SelectOne, optional)
		{
			EnumerationValues = enumerationValues;
		}

		public Guid Id { get; set; }

		public Guid? ParentId { get; set; }

		public string DisplayName { get; set; }

		public DataType Type { get; set; }

		public bool Optional { get; set; }

		public List<KeyValuePair<string, string>> EnumerationValues { get; set; }

		public int Order { get; set; }

		public string DefaultValue { get; set; }
	}
}
