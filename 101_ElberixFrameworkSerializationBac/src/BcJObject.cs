/*
 * Wraps a parsed JSON object so migration code can read and rewrite its backward-compatibility
 * metadata before it is deserialized. The read methods delegate to the JObjectEx extensions. The
 * update methods change the wrapped object in place, so any edit made before CreateReader is seen
 * by the reader it returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Elberix.Framework.Serialization.BackwardCompatibility
{
    public class BcJObject
    {
        private JObject JObject { get; }

        public BcJObject(JObject jObject)
        {
            JObject = jObject;
        }

        public bool BcEqual(int version, string typeFullName)
            => JObject.BcEqual(version, typeFullName);
        public int BcVersion()
            => JObject.BcVersion();
        public string BcType()
            => JObject.BcType();

        public JsonReader CreateReader()
            => JObject.CreateReader();

        /// <summary>
        /// Does nothing if the key is absent or does not hold an array, and every element must be
        /// an object or Cast throws. Matching uses BcTypeFullName but the result is written to
        /// $type: with BcTypeFullName "N.A" and the map {"N.A": "N.OldA"}, $type becomes "N.OldA".
        /// </summary>
        public void TranslateArrayTypes(string arrayKey, Dictionary<string, string> type2ArchiveType)
        {
            if (!(JObject[arrayKey] is JArray array))
                return;

            foreach (var jo in array.Cast<JObject>())
            {
                var currentType = type2ArchiveType.Keys.FirstOrDefault(k => k == jo.BcType());

                if (currentType != null)
                    jo["$type"] = type2ArchiveType[currentType];
            }
        }

        public void UpdateSubObjectTypeName(string subObjectName, Func<String, String> typeUpdater)
        {
            if (!(JObject[subObjectName] is JObject subObj))
                return;

            // The sub-object must already have a $type property, since a missing one leaves
            // nothing to call ToString on.
            subObj["$type"] = typeUpdater(subObj["$type"].ToString());
        }

        public void UpdateObjectTypeName(string newType) => JObject["$type"] = newType;

        public void UpdateSubObjectBcType(string subObjectName, string subObjectNamespace)
        {
            if (!(JObject[subObjectName] is JObject subObj))
                return;

            // With namespace "N" and a Name of "Foo", this stores "N.Foo".
            subObj["BcTypeFullName"] = $"{subObjectNamespace}.{subObj["Name"]}";
        }

        public void UpdateSubObjectBcAssembly(string subObjectName, string subObjectAssemblyName)
        {
            if (!(JObject[subObjectName] is JObject subObj))
                return;

            subObj["BcAssemblyName"] = subObjectAssemblyName ?? "";
        }

        public void UpdateBcVersion(int versionNumber) => JObject["BcVersion"] = versionNumber.ToString();
    }
}
