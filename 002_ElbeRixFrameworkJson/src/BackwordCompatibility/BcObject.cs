/*
 * Base for backward-compatible objects: the constructor records the runtime type's name and
 * assembly, and the three properties are written as BcVersion, BcTypeFullName and BcAssemblyName,
 * the keys BcJsonConverter reads to pick a concrete type.
 */
using System;
using System.Reflection;
using Newtonsoft.Json;

namespace ElbeRix.Framework.Json.BackwordCompatibility {
    public abstract class BcObject : ZalsaZoSerializable {

        protected BcObject() {
            Type t = GetType();
            this.TypeFullName = t.IsNested ? t.FullName : t.Namespace + "." + t.Name;
            this.AssemblyName = t.GetTypeInfo().Assembly.GetName().Name;
        }

        [JsonProperty("BcVersion")]
        public int Version { get; set; }

        [JsonProperty("BcTypeFullName")]
        public string TypeFullName { get; set; }

        [JsonProperty("BcAssemblyName")]
        public string AssemblyName { get; set; }

        public abstract ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject);

    }
}
