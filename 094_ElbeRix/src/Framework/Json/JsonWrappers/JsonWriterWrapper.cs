/*
 * Forwards JSON writing calls to a Newtonsoft JsonWriter. Every method is virtual, so a subclass
 * can intercept individual writes.
 */
using Newtonsoft.Json;

namespace ElbeRix.Framework.Json.JsonWrappers
{
	public class JsonWriterWrapper
	{
		private JsonWriter writer;

        private JsonWriter Writer
        {
            get { return writer; }
            set { writer = value; }
        }

        public JsonWriterWrapper(JsonWriter writer)
		{
			Writer = writer;
		}

		/// <summary>
		/// The calls must follow JSON nesting: start, then property names and values, then the
		/// matching end. Newtonsoft's writer throws JsonWriterException on an invalid sequence.
		/// </summary>
		public virtual void WriteStartObject() {
			Writer.WriteStartObject();
		}

		public virtual void WritePropertyName(string name) {
			Writer.WritePropertyName(name);
		}

		public virtual void WriteEndObject() {
			Writer.WriteEndObject();
		}

		public virtual void WriteStartArray() {
			Writer.WriteStartArray();
		}

		public virtual void WriteEndArray() {
			Writer.WriteEndArray();
		}

		public virtual void WriteValue(object value) {
			Writer.WriteValue(value);
		}
	}
}
