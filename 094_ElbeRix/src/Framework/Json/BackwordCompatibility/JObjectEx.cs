/*
 * Extension helpers that read the backward-compatibility metadata properties (version, type full
 * name, assembly name) stored on a JObject.
 */
using Newtonsoft.Json.Linq;

namespace ElbeRix.Framework.Json.BackwordCompatibility
{
    public static class JObjectEx
    {
        public const string VERSION = "BcVersion",
            TYPE_FULL_NAME = "BcTypeFullName",
            ASSEMBLY_NAME = "BcAssemblyName";

        public static bool BcEqual( this JObject jObject, int version, string typeFullName )
        {
            return jObject.BcVersion() == version && jObject.BcType() == typeFullName;
        }

        public static int BcVersion( this JObject jObject )
        {
            // A missing BcVersion is treated as version 1, so BcEqual(1, name) matches objects
            // written without a version.
            return jObject[VERSION] == null ? 1 : (int)jObject[VERSION]; 
        }

        public static string BcType( this JObject jObject )
        {
            return (string)jObject[TYPE_FULL_NAME];
        }

        public static string BcAssembly(this JObject jObject)
        {
            return (string)jObject[ASSEMBLY_NAME];
        }
    }
}
