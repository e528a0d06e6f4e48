/*
 * Wraps one JObject for archive handling: version and type queries delegate to the JObjectEx
 * extensions, CreateReader feeds the token to a deserializer, and TranslateArrayTypes edits type
 * markers in place.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Framework.Json.BackwordCompatibility
{
    public class BcJObject
    {
        public bool BcEqual( int version, string typeFullName )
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

        public void TranslateArrayTypes( string arrayKey, Dictionary<string, string> type2ArchiveType )
        {
            var array = JObject[arrayKey] as JArray;

            if ( array == null )
                return;

            foreach ( var jObject in array.Cast<JObject>() )
            {
                // An element with BcTypeFullName "A.B" and a map entry "A.B" → "X" gets "$type"
                // set to "X"; elements lacking that name or not in the map stay unchanged.
                var t = type2ArchiveType.Keys.FirstOrDefault(k => k == jObject.BcType());

                if ( t != null )
                    jObject["$type"] = type2ArchiveType[t];
            }
        }

        public BcJObject( JObject jObject )
        {
            JObject = jObject;
        }

        private JObject JObject;
    }
}
