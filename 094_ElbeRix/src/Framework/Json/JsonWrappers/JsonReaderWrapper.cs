/*
 * Exposes a few members of a Newtonsoft JsonReader through a framework type.
 */
using Newtonsoft.Json;
using ElbeRix.Framework.Util;

namespace ElbeRix.Framework.Json.JsonWrappers
{
	public class JsonReaderWrapper
	{
		private JsonReader reader;

        private JsonReader Reader
        {
            get { return reader; }
            set { reader = value; }
        }

        public JsonReaderWrapper(JsonReader reader)
		{
			Reader = reader;
		}

		public virtual JsonTokenWrapper TokenType
		{
			get
			{ 
				// The token kind goes through its integer value, so the mapping to
				// JsonTokenWrapper rests only on the numbers of the two enums.
				var type = (int) Reader.TokenType;
				return type.ToEnum<JsonTokenWrapper>();
			}
		}

		public virtual object Value
		{
			get { return Reader.Value; }
		}

		public bool Read() 
		{
			return Reader.Read();
		}
	}
}
