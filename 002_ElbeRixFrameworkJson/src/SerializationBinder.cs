/*
 * Resolves type names through the framework-compatible binder after mapping the assembly
 * ElbeRix.Flow.Communication.DC to ElbeRix.Flow.Communication; writing goes to the inner binder
 * unchanged.
 */
using System;
using Newtonsoft.Json.Serialization;

namespace ElbeRix.Framework.Json
{
    public class SerializationBinder : DefaultSerializationBinder
    {
        private readonly DotFrameworkToNetCompatibleSerializationBinder _inner = new DotFrameworkToNetCompatibleSerializationBinder();

        public override Type BindToType(string assemblyName, string typeName)
        {
            if (assemblyName == "ElbeRix.Flow.Communication.DC")
            {
                assemblyName = "ElbeRix.Flow.Communication";
            }

            // Covers assembly names inside the type name, such as a generic argument written as
            // [[X, ElbeRix.Flow.Communication.DC]].
            if (typeName.Contains(", ElbeRix.Flow.Communication.DC"))
            {
                typeName = typeName.Replace(", ElbeRix.Flow.Communication.DC", ", ElbeRix.Flow.Communication");
            }

            return _inner.BindToType(assemblyName, typeName);
        }

        public override void BindToName(Type serializedType, out string assemblyName, out string typeName)
        {
            _inner.BindToName(serializedType, out assemblyName, out typeName);
        }
    }
}
