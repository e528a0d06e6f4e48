/*
 * Wraps a Newtonsoft JsonReader so callers see its current token as a JsonTokenWrapper along with
 * its value. It also adds an int read that advances one token and converts the result leniently.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;

namespace ElbeRix.Framework.Json.JsonWrappers
{
    public class JsonReaderWrapper
    {
        private JsonReader Reader { get; set; }

        public JsonReaderWrapper(JsonReader reader)
        {
            Reader = reader;
        }

        public bool Read()
        {
            return Reader.Read();
        }

        // originally from JsonTextReader.ReadAsInt32
        public int? ReadAsInt32()
        {
            // Advances first, so the token examined is the one after the current position. At end
            // of input the token type is None, which falls to the default case and throws.
            Read();

            switch (Reader.TokenType)
            {
                case JsonToken.Integer:
                case JsonToken.Float:
                    try
                    {
                        // Convert.ToInt32 rounds a Float to the nearest even integer, so 2.5 gives
                        // 2 and 3.7 gives 4. Values beyond the int range raise OverflowException
                        // and, like the other conversion failures, come back as null, exactly as a
                        // JSON null would.
                        return Convert.ToInt32(Reader.Value, CultureInfo.InvariantCulture);
                    }
                    catch (FormatException)
                    {
                        return default;
                    }
                    catch (OverflowException)
                    {
                        return default;
                    }
                    catch (InvalidCastException)
                    {
                        return default;
                    }
                case JsonToken.String:
                {
                    var s = Value as string;

                    if (s == null || !int.TryParse(s, NumberStyles.Integer, Reader.Culture, out var i))
                    {
                        return default;
                    }

                    return i;
                }

                // Null and Undefined return null; any other token throws.
                case JsonToken.Null:
                case JsonToken.Undefined:
                    return null;
                default:
                    throw new NotSupportedException("Unknown token type.");
            }
        }

        /// <summary>
        /// The cast keeps the underlying number, so JsonTokenWrapper members must carry the same
        /// values as JsonToken's.
        /// </summary>
        public virtual JsonTokenWrapper TokenType => (JsonTokenWrapper) Reader.TokenType;

        public virtual object Value => Reader.Value;
    }
}
