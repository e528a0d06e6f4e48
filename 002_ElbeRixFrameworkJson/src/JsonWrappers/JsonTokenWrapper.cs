/*
 * Token kinds with the same names in the same order as Newtonsoft's JsonToken, so each member's
 * integer value equals that of its namesake.
 */
namespace ElbeRix.Framework.Json.JsonWrappers {
    public enum JsonTokenWrapper {
        None,
        StartObject,
        StartArray,
        StartConstructor,
        PropertyName,
        Comment,
        Raw,
        Integer,
        Float,
        String,
        Boolean,
        Null,
        Undefined,
        EndObject,
        EndArray,
        EndConstructor,
        Date,
        Bytes
    }
}
