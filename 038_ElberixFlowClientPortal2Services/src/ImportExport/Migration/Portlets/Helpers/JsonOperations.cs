/*
 * Reads typed values from two kinds of portlet configuration. One is a list of exported key/value
 * properties whose values are text. The other is a dictionary built from JSON, where a value may
 * be a string, a boxed scalar, a collection or a JSON token. Every getter falls back to a default,
 * or to an empty dictionary or array, when the source is null, the name is empty, the key is
 * absent or the value does not parse. JSON text goes through the injected converter and is first
 * checked as an untyped object before being read as the target shape.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Elberix.Flow.Client.Portal.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.Helpers
{
    public class JsonOperations : IJsonOperations
    {
        /// <summary>
        /// Used for every string-to-JSON step. The shape checks below only pass when it yields a
        /// JArray or JObject.
        /// </summary>
        private readonly INcJsonConverter converter;

        public JsonOperations(INcJsonConverter converter)
        {
            this.converter = converter ?? throw new ArgumentNullException(nameof(converter));
        }

        public int GetIntValue(IList<PortletPropertyExportDto> properties, string propertyName, int defaultValue)
        {
            if (properties == null) return defaultValue;

            if (string.IsNullOrEmpty(propertyName)) return defaultValue;

            // Only the first property with this key counts. Keys are compared with ==, so case
            // matters.
            var value = properties?.FirstOrDefault(x => x.PropertyKey == propertyName)?.PropertyValue;

            // int.TryParse rejects "12.5", values outside the int range and a null value, and each
            // of these gives defaultValue. " 12 " parses to 12.
            if (int.TryParse(value, out var parsedValue)) return parsedValue;

            return defaultValue;
        }

        public int GetIntValue(Dictionary<string, object> obj, string propertyName, int defaultValue)
        {
            if (obj == null) return defaultValue;

            if (string.IsNullOrEmpty(propertyName)) return defaultValue;

            if (!obj.ContainsKey(propertyName)) return defaultValue;

            var value = obj[propertyName];

            if (value == null) return defaultValue;

            // The boxed value goes through ToString. A long 7 becomes "7" and parses; true becomes
            // "True" and falls back to the default.
            if (int.TryParse(value.ToString(), out var parsedValue)) return parsedValue;

            return defaultValue;
        }

        public string GetStringValue(IList<PortletPropertyExportDto> properties, string propertyName,
            string defaultValue = "")
        {
            if (properties == null) return defaultValue;

            if (string.IsNullOrEmpty(propertyName)) return defaultValue;

            var value = properties?.FirstOrDefault(x => x.PropertyKey == propertyName)?.PropertyValue;

            // Only tab characters are trimmed, so "\t ab \t" becomes " ab ". An empty value comes
            // back as "" rather than as the default.
            if (value != null) return value.TrimStart('\t').TrimEnd('\t');

            return defaultValue;
        }

        public string GetStringValue(Dictionary<string, object> obj, string propertyName, string defaultValue = "")
        {
            if (obj == null) return defaultValue;

            if (string.IsNullOrEmpty(propertyName)) return defaultValue;

            if (!obj.ContainsKey(propertyName)) return defaultValue;

            var value = obj[propertyName];

            // Applies the same tab-only trim to the value's ToString. A key that is present with a
            // null value gives the default.
            if (value != null) return value.ToString().TrimStart('\t').TrimEnd('\t');

            return defaultValue;
        }

        public bool GetBoolValue(IList<PortletPropertyExportDto> properties, string propertyName,
            bool defaultValue = false)
        {
            if (properties == null) return defaultValue;

            if (string.IsNullOrEmpty(propertyName)) return defaultValue;

            var value = properties?.FirstOrDefault(x => x.PropertyKey == propertyName)?.PropertyValue;

            // bool.TryParse ignores case and surrounding spaces, so "TRUE" gives true. "1", "yes"
            // or a null value give defaultValue.
            if (!bool.TryParse(value, out var parsedValue)) return defaultValue;

            return parsedValue;
        }

        public bool GetBoolValue(Dictionary<string, object> obj, string propertyName, bool defaultValue = false)
        {
            if (obj == null) return defaultValue;

            if (string.IsNullOrEmpty(propertyName)) return defaultValue;

            if (!obj.ContainsKey(propertyName)) return defaultValue;

            var value = obj[propertyName];

            // A boxed bool prints as "True" or "False" and parses back. A null value gives the
            // default.
            if (!bool.TryParse(value?.ToString(), out var parsedValue)) return defaultValue;

            return parsedValue;
        }

        public Guid GetGuidValue(Dictionary<string, object> obj, string propertyName, Guid defaultValue)
        {
            if (obj == null) return defaultValue;

            if (string.IsNullOrEmpty(propertyName)) return defaultValue;

            Guid? guidFromString = null;

            if (!obj.ContainsKey(propertyName)) return defaultValue;

            var obGuid = obj[propertyName];

            // Text that Guid.TryParse rejects leaves guidFromString null, so the default is
            // returned.
            if (obGuid != null && Guid.TryParse(obGuid.ToString(), out var parsedValue))
                guidFromString = parsedValue;


            return guidFromString ?? defaultValue;
        }

        public Dictionary<string, object>[] GetDictionaryArray(IList<PortletPropertyExportDto> properties,
            string propertyName)
        {
            if (properties == null) return new Dictionary<string, object>[0];

            if (string.IsNullOrEmpty(propertyName)) return new Dictionary<string, object>[0];

            // A missing property becomes "" before it reaches the converter.
            var value = properties?.FirstOrDefault(x => x.PropertyKey == propertyName)?.PropertyValue ?? "";

            // Parsed once as an untyped object only to check its shape. Only a JSON array reaches
            // the typed read; text holding an object, a scalar or null gives an empty array.
            var preValidationResult = converter.DeserializeObject<object>(value);

            if (preValidationResult == null || preValidationResult.GetType() != typeof(JArray))
                return new Dictionary<string, object>[0];
            return converter.DeserializeObject<Dictionary<string, object>[]>(value);
        }

        public Dictionary<string, object>[] GetDictionaryArray(Dictionary<string, object> obj, string propertyName)
        {
            if (obj == null) return new Dictionary<string, object>[0];

            if (string.IsNullOrEmpty(propertyName)) return new Dictionary<string, object>[0];

            if (obj.Keys.Contains(propertyName))
            {
                var value = obj[propertyName];

                // Collections are filtered by element type, so elements that are not
                // Dictionary<string, object> are dropped rather than causing a failure.
                if (value is List<object> a) return a.OfType<Dictionary<string, object>>().ToArray();

                if (value is ArrayList b) return b.OfType<Dictionary<string, object>>().ToArray();

                // A string[] is an Array whose items all get dropped, giving an empty result.
                if (value is Array c) return c.OfType<Dictionary<string, object>>().ToArray();

                // Only array elements that are JSON objects are kept; each of their properties
                // becomes a key, with its whole value.
                if (value is JArray j)
                    return j.OfType<JObject>().Select(token => token.ToObject<Dictionary<string, object>>())
                        .ToArray();

                // Text is handled as in the list overload: only text holding a JSON array is
                // deserialized.
                if (value is string)
                {
                    var preValidationResult = converter.DeserializeObject<object>(value.ToString());

                    if (preValidationResult == null || preValidationResult.GetType() != typeof(JArray))
                        return new Dictionary<string, object>[0];

                    return converter.DeserializeObject<Dictionary<string, object>[]>(value.ToString());
                }
            }

            // Reached for a missing key, a null value or any other type, such as a JObject.
            return new Dictionary<string, object>[0];
        }

        public Dictionary<string, object> GetDictionary(IList<PortletPropertyExportDto> properties, string propertyName)
        {
            if (properties == null) return new Dictionary<string, object>();

            if (string.IsNullOrEmpty(propertyName)) return new Dictionary<string, object>();

            var value = properties?.FirstOrDefault(x => x.PropertyKey == propertyName)?.PropertyValue ?? "";

            // Only text holding a JSON object is deserialized; empty text, JSON null, arrays and
            // scalars give an empty dictionary.
            var preValidationResult = converter.DeserializeObject<object>(value);

            if (!(preValidationResult is JObject))
                return new Dictionary<string, object>();

            // The ?? keeps the result non-null even if the converter returns null.
            var result = converter.DeserializeObject<Dictionary<string, object>>(value);
            return result ?? new Dictionary<string, object>();
        }

        public Dictionary<string, object> GetDictionary(Dictionary<string, object> obj, string propertyName)
        {
            if (obj == null) return new Dictionary<string, object>();

            if (string.IsNullOrEmpty(propertyName)) return new Dictionary<string, object>();

            if (obj.Keys.Contains(propertyName))
            {
                var value = obj[propertyName];

                // Returns the same instance, not a copy, so changes to the result also change
                // obj's nested value.
                if (value is Dictionary<string, object> dictionary) return dictionary;

                // A JObject is copied into a new dictionary. A string is accepted only when its
                // JSON is an object.
                if (value is JObject jobject)
                    return jobject.ToObject<Dictionary<string, object>>();

                if (value is string)
                {
                    var preValidationResult = converter.DeserializeObject<object>(value.ToString());

                    if (!(preValidationResult is JObject))
                        return new Dictionary<string, object>();

                    return
                        converter.DeserializeObject<Dictionary<string, object>>(value.ToString());
                }
            }

            // A missing key, a null value and other types, such as a JArray, give an empty
            // dictionary.
            return new Dictionary<string, object>();
        }
    }
}
