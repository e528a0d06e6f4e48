/*
 * A write-only Json.NET converter that downgrades IDcSerializable objects whose Version differs
 * from the version listed for their TypeFullName in TypeVersions, serializing the
 * ToPreviousVersion result instead; matching or unlisted objects are serialized normally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace ElbeRix.Framework.Json.BackwordCompatibility
{
    public class DcJsonConverter : JsonConverter
    {
        public Dictionary<string, int> TypeVersions { get; set; }

        public override bool CanRead
        {
            get { return false; }
        }

        public override bool CanConvert( Type objectType )
        {
            if ( objectType.GetTypeInfo().ImplementedInterfaces.All(i => i != typeof(IDcSerializable)) )
                return false;

            // Set just before WriteJson re-enters the serializer, so the next check for this type
            // falls through to default serialization instead of coming back here; the block is
            // cleared after one use.
            if ( objectType == blockedType )
            {
                blockedType = null;
                return false;
            }

            return true;
        }

        public override void WriteJson( JsonWriter writer, object value, JsonSerializer serializer )
        {
            var instance = value as IDcSerializable;

            // Example: an instance with Version 3 and TypeVersions[TypeFullName] = 2 is written as
            // ToPreviousVersion(2); a null TypeVersions or an unlisted name skips conversion.
            if ( instance != null && TypeVersions != null && TypeVersions.ContainsKey(instance.TypeFullName) && instance.Version != TypeVersions[instance.TypeFullName] )
            {
                var sameTypeDifferentVersion = instance.ToPreviousVersion( TypeVersions[instance.TypeFullName] );

                serializer.Serialize(writer, sameTypeDifferentVersion);
            }
            else
            {
                blockedType = value.GetType();

                serializer.Serialize(writer, value);
            }
        }

        public override object ReadJson( JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer )
        {
            throw new NotSupportedException();
        }

        private Type blockedType;
    }
}
