/*
 * Reserved '$'-prefixed property names for the metadata fields of the packed JSON format, such as
 * the type name and version.
 */
namespace ElbeRix.Framework.Json.Manual
{
    internal static class PackedJsonConstants
    {
        // $t
        public static string TYPE_FIELD_NAME = "$t";
        // $v
        public static string VERSION_FIELD_NAME = "$v";
        public static string OBJECT_SERIALIZED_OBJECT_NAME = "$d";
        public static string MANY_OBJECTS_NAME = "$o";
        public static string PARENT_OBJECT_NAME = "$p";
    }
}
