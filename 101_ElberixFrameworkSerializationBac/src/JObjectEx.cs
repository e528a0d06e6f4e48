/*
 * Reads the backward-compatibility metadata fields from raw JSON objects by their stored property
 * names.
 */
using Newtonsoft.Json.Linq;

namespace Elberix.Framework.Serialization.BackwardCompatibility
{
    public static class JObjectEx
    {
        public const string VERSION = "BcVersion";
        public const string TYPE_FULL_NAME = "BcTypeFullName";
        public const string ASSEMBLY_NAME = "BcAssemblyName";

        public static bool BcEqual(this JObject jObject, int version, string typeFullName) => jObject.BcVersion() == version && jObject.BcType() == typeFullName;
        /// <summary>
        /// A missing BcVersion counts as version 1. A missing type or assembly name reads as null.
        /// </summary>
        public static int BcVersion(this JObject jObject) => jObject[VERSION] == null ? 1 : (int)jObject[VERSION];
        public static string BcType(this JObject jObject) => (string)jObject[TYPE_FULL_NAME];
        public static string BcAssembly(this JObject jObject) => (string)jObject[ASSEMBLY_NAME];
    }
}
