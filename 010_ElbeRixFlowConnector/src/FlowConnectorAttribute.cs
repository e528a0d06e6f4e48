/*
 * Marks connector classes with a name and an XML namespace, and looks that metadata up by
 * reflection on an object or a type.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector
{
	[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
	public sealed class FlowConnectorAttribute : Attribute
	{
		public FlowConnectorAttribute(string connectorName, string connectorNamespace)
		{
			ConnectorName = connectorName;
			ConnectorNamespace = XNamespace.Get(connectorNamespace);
		}

		public string ConnectorName { get; private set; }

		public XNamespace ConnectorNamespace { get; private set; }

		public bool UseGenericUI { get; set; }

		public static bool IsConnector(object obj)
		{
			return IsConnector(obj.GetType());
		}

		public static bool IsConnector(Type t)
		{
			// Passing true includes attributes from base classes, so a subclass of a marked
			// connector also counts as a connector.
			return t.GetCustomAttributes(true).Any(a => a is FlowConnectorAttribute);
		}

		public static FlowConnectorAttribute GetConnectorInfo(object obj)
		{
			return GetConnectorInfo(obj.GetType());
		}

		public static FlowConnectorAttribute GetConnectorInfo(Type t)
		{
			// AllowMultiple lets a class carry several of these attributes, and only the first one
			// that reflection returns is used.
			if (!IsConnector(t)) throw new ArgumentException("The given object is no a connector");
			return t.GetCustomAttributes(true).First(a => a is FlowConnectorAttribute) as FlowConnectorAttribute;
		}
	}
}
