/*
 * Wraps a JObject, forwarding version and type queries to its Bc extension methods and exposing a
 * reader over it. TranslateArrayTypes rewrites the "$type" of the objects inside one named array
 * through a lookup table.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ElbeRix.Framework.Json.BackwordCompatibility
{
    public class BcJObject
    {
        private JObject JObject { get; set; }

        public BcJObject(JObject jObject)
        {
            JObject = jObject;
        }

        public bool BcEqual(int version, string typeFullName)
        {
            return JObject.BcEqual(version, typeFullName);
        }

        public int BcVersion()
        {
            return JObject.BcVersion();
        }

        public string BcType()
        {
            return JObject.BcType();
        }

        public JsonReader CreateReader()
        {
            return JObject.CreateReader();
        }

        public void TranslateArrayTypes(string arrayKey, Dictionary<string, string> type2ArchiveType)
        {
            // Returns when the key is missing or its value is not an array. Array elements that
            // are not objects make Cast throw InvalidCastException.
            if (JObject[arrayKey] is not JArray array)
            {
                return;
            }

            foreach (var subObject in array.Cast<JObject>())
            {
                var resolveType =
                    type2ArchiveType.Keys.FirstOrDefault(k => k == subObject.BcType());

                if (resolveType != null)
                {
                    // Only elements whose BcType() matches a key are changed. For example, with
                    // {"A.Foo": "B.Foo"} an element whose BcType() is A.Foo gets "$type" =
                    // "B.Foo", and the others keep their own.
                    subObject["$type"] = type2ArchiveType[resolveType];
                }
            }
        }
    }
}
