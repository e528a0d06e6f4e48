/*
 * Describes connector settings through reflection. Public properties that carry UserConfigurable
 * are collected and sorted by Order, and then used three ways: to list the keys an editor shows,
 * to fill a new settings object from a string dictionary, and to write an object back into such a
 * dictionary. The attribute classes below supply each key's name, order, display name and optional
 * flag, its allowed values, and an explicit editing type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ElbeRix.Flow.Connector
{
	/// <summary>
	/// A connector's settings as a class: each property marked UserConfigurable is one configuration
	/// key, read from the configuration dictionary under that key.
	/// </summary>
	public abstract class ConnectorConfiguration
	{
		/// <summary>
		/// The default is false; a subclass overrides it to report that its connector needs
		/// authentication.
		/// </summary>
		public virtual bool RequiresAuthentication => false;

		public static IEnumerable<ConnectorConfigurationKey> GetConfigurationKeys<T>() where T : ConnectorConfiguration
		{
			foreach (var (property, attribute) in ConfigurableProperties(typeof(T)))
			{
				// Each AllowedValue attribute becomes one entry from value to display name. Two
				// attributes with the same value make ToDictionary throw.
				var allowedValues = property.GetCustomAttributes<AllowedValueAttribute>().ToDictionary(a => a.Value, a => a.DisplayName);
				var dataType = property.GetCustomAttribute<ConfigurationDataTypeAttribute>()?.Type;
				// An explicit data type wins over allowed values, which win over a plain string
				// key. The data-type constructor always marks the key optional and stores the
				// property's type, so the attribute's Optional flag is not used in that case.
				if (dataType != null)
					yield return new ConnectorConfigurationKey(attribute.Key, attribute.DisplayName, dataType.Value, property.PropertyType);
				else if (allowedValues.Any())
					yield return new ConnectorConfigurationKey(attribute.Key, attribute.DisplayName, allowedValues, attribute.Optional);
				else
					yield return new ConnectorConfigurationKey(attribute.Key, attribute.DisplayName, attribute.Optional);
			}
		}

		/// <summary>
		/// Sub sections are read with ConnectorConfigurationSubSection.FromXml; other values are
		/// converted to the property's type. Keys missing from the dictionary keep the property's default.
		/// </summary>
		public static T FromDictionary<T>(IReadOnlyDictionary<string, string> configuration) where T : ConnectorConfiguration, new()
		{
			// new T() sets every default before any key is read, so absent keys keep those
			// defaults.
			var result = new T();
			foreach (var (property, attribute) in ConfigurableProperties(typeof(T)))
			{
				// A null dictionary is allowed and yields an object that holds only defaults.
				if (configuration == null || !configuration.TryGetValue(attribute.Key, out var value))
					continue;
				// Enum values are parsed ignoring case, so "yes" matches a member named Yes. For a
				// nullable property the underlying type is used, so "5" for an int? gives 5. Text
				// that cannot be parsed or converted throws out of FromDictionary.
				if (typeof(ConnectorConfigurationSubSection).IsAssignableFrom(property.PropertyType))
					property.SetValue(result, ConnectorConfigurationSubSection.FromXml(attribute.Key, value));
				else if (property.PropertyType.IsEnum)
					property.SetValue(result, Enum.Parse(property.PropertyType, value, true));
				else
					property.SetValue(result, Convert.ChangeType(value, Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType));
			}
			return result;
		}

		/// <summary>
		/// The reverse of FromDictionary: sub sections as their XML, other set values as invariant text.
		/// </summary>
		public Dictionary<string, string> ToDictionary() => ConfigurableProperties(GetType())
			.Select(pa => (pa.Item2.Key, Value: pa.Item1.GetValue(this)))
			.Where(kv => kv.Value != null)
			.ToDictionary(kv => kv.Key, kv => kv.Value is ConnectorConfigurationSubSection section ? section.ToXml() : Convert.ToString(kv.Value, System.Globalization.CultureInfo.InvariantCulture));

		/// <summary>
		/// OrderBy is stable, so properties with equal Order keep the order GetProperties returns.
		/// Two properties sharing a key would make ToDictionary throw.
		/// </summary>
		private static IEnumerable<(PropertyInfo, UserConfigurableAttribute)> ConfigurableProperties(Type type) => type.GetProperties()
			.Select(p => (p, p.GetCustomAttribute<UserConfigurableAttribute>()))
			.Where(pa => pa.Item2 != null)
			.OrderBy(pa => pa.Item2.Order);
	}

	[AttributeUsage(AttributeTargets.Property)]
	public class UserConfigurableAttribute : Attribute
	{
		public UserConfigurableAttribute(string key, int order, string displayName = null, bool optional = false)
		{
			Key = key;
			Order = order;
			// A missing display name falls back to the key, so ("Host", 1) shows as "Host".
			DisplayName = displayName ?? key;
			Optional = optional;
		}

		public string Key { get; }
		public int Order { get; }
		public string DisplayName { get; }
		public bool Optional { get; }
	}

	/// <summary>
	/// AllowMultiple lets one property list several permitted values.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
	public class AllowedValueAttribute : Attribute
	{
		public AllowedValueAttribute(string value, string displayName)
		{
			Value = value;
			DisplayName = displayName;
		}

		public string Value { get; }
		public string DisplayName { get; }
	}

	[AttributeUsage(AttributeTargets.Property)]
	public class ConfigurationDataTypeAttribute : Attribute
	{
		public ConfigurationDataTypeAttribute(ConnectorConfigurationKey.DataType type)
		{
			Type = type;
		}

		public ConnectorConfigurationKey.DataType Type { get; }
	}
}
