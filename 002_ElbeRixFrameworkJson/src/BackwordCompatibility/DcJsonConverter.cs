/*
 * Writes IDcSerializable objects and can downgrade them first. When TypeVersions maps an object's
 * TypeFullName to a version other than its own, the object from ToPreviousVersion is written
 * instead. Otherwise the converter blocks the value's type and hands it back to the serializer, so
 * CanConvert returns false once and default serialization runs instead of recursing into this
 * converter.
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

        private Type blockedType;

        public override bool CanRead => false;

        public override bool CanConvert(Type objectType)
        {

            if (objectType.GetTypeInfo().ImplementedInterfaces.All(i => i != typeof(IDcSerializable)))
            {
                return false;
            }
            if (objectType != this.blockedType)
            {
                return true;
            }
            this.blockedType = null;
            return false;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var serializable = value as IDcSerializable;

            // Example: TypeVersions {"A.B": 1} and an object with TypeFullName A.B and Version 2
            // gives ToPreviousVersion(1); a null map or an absent key keeps the current shape.
            if (serializable != null && this.TypeVersions != null && this.TypeVersions.ContainsKey(serializable.TypeFullName)
                && serializable.Version != this.TypeVersions[serializable.TypeFullName])
            {
                var previousVersionObject = serializable.ToPreviousVersion(this.TypeVersions[serializable.TypeFullName]);
                serializer.Serialize(writer, previousVersionObject);
            }
            else
            {
                blockedType = value.GetType();
                serializer.Serialize(writer, value);
            }
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
