/*
 * Turns a JSON object string into a string-to-string dictionary and never throws. Null, empty,
 * text not starting with "{" and ending with "}", unparsable text, or a failed deserialization all
 * give an empty dictionary.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ElbeRix.Flow.Client
{
    public static class JsonStringParser
    {
        public static Dictionary<string, string> Parse(string json)
        {
            try
            {
                return IsValidJson(json)
                    ? JsonConvert.DeserializeObject<Dictionary<string, string>>(json)
                    : new Dictionary<string,string>();
            }
            catch
            {
                return new Dictionary<string, string>();
            }
        }

        private static bool IsValidJson(string param)
        {
            try
            {
                // The brace check rejects arrays and bare values cheaply. Leading or trailing
                // whitespace also fails it. JToken.Parse then confirms the text is well formed.
                if (string.IsNullOrEmpty(param) || !param.StartsWith("{") || !param.EndsWith("}"))
                {
                    return false;
                }
                JToken.Parse(param);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
