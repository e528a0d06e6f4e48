/*
 * Text-based serializer contract: read an object of a given type, and write a value.
 */
using System;
using System.IO;

namespace ElbeRix.Framework.Json {
    public interface IFastSerializer {
        object Deserialize(TextReader reader, Type type);
        void Serialize(TextWriter writer, object value);
    }
}
