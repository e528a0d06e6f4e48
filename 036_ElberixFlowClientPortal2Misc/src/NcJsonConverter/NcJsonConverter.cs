/*
 * Wraps Newtonsoft.Json: reading strips byte-order marks and swallows errors, and writing uses
 * camelCase names.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
    
namespace Elberix.Flow.Client.Portal2.Misc.NcJsonConverter
{
    public class NcJsonConverter : INcJsonConverter
    {
        #region Methods

        /// <inheritdoc/>
        public T? DeserializeObject<T>(string obj)
        {
            if (string.IsNullOrEmpty(obj))
            {
                return default;
            }

            // Trims U+FEFF from both ends, so a body that starts with a byte-order mark still
            // parses as JSON.
            var json = obj.Trim('\uFEFF');

            // When T is string, the input is returned without parsing, so a plain-text body needs
            // no JSON quotes.
            if (typeof(T) == typeof(string))
            {
                return (T)(object)obj;
            }
            
            var settings = new JsonSerializerSettings
            {
                Error = HandleDeserializationError
            };

            return JsonConvert.DeserializeObject<T>(json, settings);
        }

        /// <inheritdoc/>
        public string SerializeObject(object obj)
        {
            var settings = new JsonSerializerSettings
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver()
            };

            return JsonConvert.SerializeObject(obj, settings);
        }
        
        /// <summary>
        /// Marks each error as handled, so Newtonsoft skips the failing member and carries on.
        /// Malformed input yields a partial object or default rather than an exception.
        /// </summary>
        void HandleDeserializationError(object sender, Newtonsoft.Json.Serialization.ErrorEventArgs errorArgs)
        {
            errorArgs.ErrorContext.Handled = true;
        }
        #endregion Methods
    }
}
