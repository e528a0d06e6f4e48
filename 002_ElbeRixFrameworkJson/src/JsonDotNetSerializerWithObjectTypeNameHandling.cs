/*
 * Uses the base serializer with TypeNameHandling.Objects, so each JSON object carries a $type
 * name; the base field already exists when this constructor body runs.
 */
using Newtonsoft.Json;

using ElbeRix.Framework.Serialization;

namespace ElbeRix.Framework.Json
{
    public class JsonDotNetSerializerWithObjectTypeNameHandling : JsonDotNetSerializer, ISerializerWithObjectTypeNameHandling
    {
        public JsonDotNetSerializerWithObjectTypeNameHandling()
        {
            serializer.TypeNameHandling = TypeNameHandling.Objects;
        }
    }
}
