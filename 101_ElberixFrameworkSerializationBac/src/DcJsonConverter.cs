using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Reflection;

namespace Elberix.Framework.Serialization.BackwardCompatibility
{
    /// <summary>
    /// Write-only converter that downgrades IDcSerializable objects to the version listed in
    /// TypeVersions.
    /// </summary>
    public class DcJsonConverter : JsonConverter
    {
        private Type blockedType;

        public System.Collections.Generic.Dictionary<string, int> TypeVersions { get; set; }

        public override bool CanRead => false;

        public override bool CanConvert(Type objectType)
        {
            // CanConvert is called a lot, better have a fast check if not a interface implementing type first
            if (objectType.GetTypeInfo().ImplementedInterfaces.All(i => i != typeof(IDcSerializable)))
                return false;

            // WriteJson hands the object back to the serializer; without this blockade the serializer
            // would pick this converter again for the exact same type and trigger a feedback loop
            if (objectType == blockedType)
            {
                blockedType = null;
                return false;
            }

            return true;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // E.g. TypeVersions {"A.B": 2} and an A.B object with Version 3: ToPreviousVersion(2)
            // is written in its place. Equal versions or unlisted types fall through.
            if (value is IDcSerializable dcObject && TypeVersions != null && TypeVersions.ContainsKey(dcObject.TypeFullName) && dcObject.Version != TypeVersions[dcObject.TypeFullName])
            {
                var archivedObject = dcObject.ToPreviousVersion(TypeVersions[dcObject.TypeFullName]);
                // blockedType is not set here, so the archived object goes through normal
                // converter selection.
                serializer.Serialize(writer, archivedObject);
                return;
            }

            // CanConvert will protect against an endless loop between serializer.Serialize() and this class...
            blockedType = value.GetType();
            serializer.Serialize(writer, value);
            return;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
