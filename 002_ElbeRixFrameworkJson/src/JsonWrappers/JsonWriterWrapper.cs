/*
 * Forwards token writes to a Newtonsoft JsonWriter through virtual members, so a subclass can
 * build its format on these calls or override them. Flush is protected for subclasses that write
 * around the JsonWriter.
 */
using System;
using Newtonsoft.Json;

namespace ElbeRix.Framework.Json.JsonWrappers
{
    public class JsonWriterWrapper
    {
        private JsonWriter Writer { get; set; }

        public JsonWriterWrapper(JsonWriter writer)
        {
            Writer = writer;
        }

        /// <summary>
        /// Pushes the JsonWriter's buffered output to its target, which is needed before anything
        /// writes to that target directly so the text stays in order.
        /// </summary>
        protected void Flush()
        {
            Writer.Flush();
        }

        public virtual void WriteStartObject()
        {
            Writer.WriteStartObject();
        }

        public virtual void WritePropertyName(string name)
        {
            Writer.WritePropertyName(name);
        }

        public virtual void WriteEndObject()
        {
            Writer.WriteEndObject();
        }

        public virtual void WriteStartArray()
        {
            Writer.WriteStartArray();
        }

        public virtual void WriteEndArray()
        {
            Writer.WriteEndArray();
        }

        public virtual void WriteValue(object? value)
        {
            Writer.WriteValue(value);
        }

        public virtual void WriteValue(bool value)
        {
            Writer.WriteValue(value);
        }

        public virtual void WriteValue(DateTime value)
        {
            Writer.WriteValue(value);
        }

        public virtual void WriteValue(string value)
        {
            Writer.WriteValue(value);
        }

        /// <summary>
        /// A null decimal? or long? is written as JSON null. An int argument binds to the long?
        /// overload, because it is a better match than decimal? or object.
        /// </summary>
        public virtual void WriteValue(decimal? value)
        {
            Writer.WriteValue(value);
        }

        public virtual void WriteValue(long? value)
        {
            Writer.WriteValue(value);
        }

        public virtual void WriteNull()
        {
            Writer.WriteNull();
        }
    }
}
