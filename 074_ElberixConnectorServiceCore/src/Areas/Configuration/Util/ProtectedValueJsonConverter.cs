/*
 * Stores a ProtectedValue as a JSON object with a single "v" property. The text goes through the
 * data protector when one is supplied and stays plain when not.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.DataProtection;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Util
{
    /// <summary>
    /// A Json Converter that works with the <see cref="ProtectedValue"/> class. 
    /// </summary>
    /// <remarks>
    /// This converter encrypts all 
    /// ProtectedValues that it serializes, and it decrypts all ProtectedValue 
    /// strings that it parses.
    /// </remarks>
    public class ProtectedValueJsonConverter : JsonConverter<ProtectedValue>
    {
        private readonly IDataProtector dataProtector;

        public ProtectedValueJsonConverter(IDataProtector dataProtector = null)
        {
            this.dataProtector = dataProtector;
        }

        /// <summary>
        /// Starts on the object's opening token, steps to the first property name, skips a leading
        /// $-prefixed property and its value, then reads the v value and moves onto the closing
        /// token.
        /// </summary>
        public override ProtectedValue Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            reader.Read();
            if(reader.GetString().StartsWith("$"))
            {
                reader.Read();
                reader.Read();
            }
            reader.Read();
            var value = reader.GetString();
            reader.Read();
            // A JSON null yields a null ProtectedValue; any other string converts implicitly to
            // ProtectedValue.
            return value == null ? null : (dataProtector == null ? value : this.dataProtector.Unprotect(value));
        }

        public override void Write(Utf8JsonWriter writer, ProtectedValue value, JsonSerializerOptions options)
        {
            writer.WriteStartObject();
            // The cast maps both a null instance and a null inner value to null, which is written
            // as "v": null.
            if ((string)value == null)
            {
                writer.WriteNull("v");
            }
            else
            {
                writer.WriteString("v", dataProtector == null ? value : this.dataProtector.Protect(value));
            }
            writer.WriteEndObject();
        }
    }
}
