/*
 * Base class that stamps each instance with its runtime type name and assembly name, stored under
 * the JSON names JObjectEx reads, and leaves migration to subclasses.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ElbeRix.BcJsonSerialization
{
	public abstract class BcObject: ZalsaZoSerializable
	{
		[JsonProperty("BcVersion")]
		public int Version { get; set; }

		[JsonProperty("BcTypeFullName")]
		public string TypeFullName { get; set; }

		[JsonProperty("BcAssemblyName")]
		public string AssemblyName { get; set; }

		public abstract ZalsaZoSerializable GetFromPreviousVersion(JObject jObject);

		protected BcObject()
		{
			this.TypeFullName = this.GetType().FullName;
			this.AssemblyName = this.GetType().Assembly.GetName().Name;
		}
	}
}
