/*
 * Base class for JSON types that carry their own version. Each instance records a version number
 * plus its type and assembly names, which are serialized as BcVersion, BcTypeFullName and
 * BcAssemblyName. Subclasses set Version and implement GetFromPreviousVersion to build the current
 * type from older JSON.
 */
using Newtonsoft.Json;
using System;
using System.Reflection;

namespace ElbeRix.Framework.Json.BackwordCompatibility
{
	public abstract class BcObject : ZalsaZoSerializable
	{
		#region ***Fields***

		private int version;
		private string typeFullName;
		private string assemblyName;

		#endregion

		#region ***Properties***

		[JsonProperty("BcVersion")]
		public int Version
		{
			get { return this.version; }
			set { this.version = value; }
		}

		[JsonProperty("BcTypeFullName")]
		public string TypeFullName
		{
			get { return typeFullName; }
			set { typeFullName = value; }
		}

		[JsonProperty("BcAssemblyName")]
		public string AssemblyName
		{
			get { return assemblyName; }
			set { assemblyName = value; }
		}

		#endregion

		#region ***Public Methods***
		public abstract ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject);
		#endregion
		#region ***Constructors***

		protected BcObject()
		{
			// GetType returns the runtime subclass, so even though these names are set in the base
			// constructor, they describe the derived type.
			var classType = this.GetType();
			// A nested type keeps its outer type name, as in Type.FullName.
			TypeFullName = classType.IsNested ? classType.FullName : string.Format("{0}.{1}", classType.Namespace, classType.Name);
			// Stores only the simple assembly name, without version, culture or public key token.
			AssemblyName = classType.GetTypeInfo().Assembly.GetName().Name;
		}
		#endregion
	}
}
