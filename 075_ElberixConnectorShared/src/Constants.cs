/*
 * Holds shared constant strings: two fixed identifier values and the XML namespaces used by this
 * library's DataContract types.
 */
namespace Elberix.Connector.Shared
{
	public class Constants
	{
		public const string ConnectorPasswordPlaceHolder = "FD7BA789-4D47-434B-8BF1-7100F3164298";

		public const string LegacyConnectorKey = "50AFD240-A72E-42E0-9658-F23C7AA1F771";

		/// <summary>
		/// Each contract type's DataContract Namespace points to one of these values. The namespace
		/// becomes part of the serialized element names, so changing a value stops XML written with
		/// the old value from being read.
		/// </summary>
		public class Namespaces
		{
			public const string ServiceNamespace = "http://vendor.example/connector/service/1.0";
			public const string ServiceRegistrationNamespace = "http://vendor.example/connector/service/registration/1.0";
			public const string ConfigurationNamespace = "http://vendor.example/connector/service/configuration/1.0";
			public const string MetadataNamespace = "http://vendor.example/connector/service/metadata/1.0";
			public const string MiscNamespace = "http://vendor.example/connector/service/miscellaneous/1.0";
			public const string ExecutionNamespace = "http://vendor.example/connector/service/execution/1.0";
			public const string DesignTimeNamespace = "http://vendor.example/connector/service/designtime/1.0";
		}
	}
}
