/*
 * Base class that gives each instance the BcVersion, BcTypeFullName and BcAssemblyName JSON
 * fields, which BcJsonConverter reads to choose a concrete type and decide whether to migrate.
 */
using Newtonsoft.Json;
using System;
using System.Reflection;

namespace Elberix.Framework.Serialization.BackwardCompatibility
{
    public abstract class BcObject : ZalsaZoSerializable
    {
        public virtual ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject) => throw new NotImplementedException();
        [JsonProperty("BcVersion")]
        public int Version { get; set; }

        [JsonProperty("BcTypeFullName")]
        public string TypeFullName { get; set; }

        [JsonProperty("BcAssemblyName")]
        public string AssemblyName { get; set; }


        protected BcObject()
        {
            var type = GetType();
            // Nested types keep FullName. Other types get namespace plus name, so type C in
            // namespace N gives "N.C".
            TypeFullName = type.IsNested ? type.FullName : type.Namespace + "." + type.Name;
            AssemblyName = type.GetTypeInfo().Assembly.GetName().Name;
        }
    }
}
