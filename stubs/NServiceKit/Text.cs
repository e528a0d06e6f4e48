// Stand-in for NServiceKit.Text (not served here): JSON by Newtonsoft.Json, and the JSON-over-HTTP helpers.
using System.Collections;
using System.Net;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace NServiceKit.Text
{
    public static class JsonSerializer
    {
        /// <summary>
        /// Newtonsoft's date defaults apply here, so dates are written as ISO 8601 text.
        /// NServiceKit.Text writes them in the "\/Date(...)\/" form by default.
        /// </summary>
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            ContractResolver = new TypeHintContractResolver()
        };

        public static string SerializeToString<T>(T value) => JsonConvert.SerializeObject(value, Settings);

        public static T DeserializeFromString<T>(string value) => string.IsNullOrEmpty(value) ? default : JsonConvert.DeserializeObject<T>(value, Settings);

        public static object DeserializeFromString(string value, Type type) => string.IsNullOrEmpty(value) ? null : JsonConvert.DeserializeObject(value, type, Settings);
    }

    public class JsonSerializer<T>
    {
        public string SerializeToString(T value) => JsonSerializer.SerializeToString(value);

        public T DeserializeFromString(string value) => JsonSerializer.DeserializeFromString<T>(value);
    }

    public static class StringExtensions
    {
        public static string ToJson<T>(this T obj) => JsonSerializer.SerializeToString(obj);

        public static T FromJson<T>(this string json) => JsonSerializer.DeserializeFromString<T>(json);
    }

    public static class StreamExtensions
    {
        /// <summary>The rest of the stream, read to its end.</summary>
        public static byte[] ToBytes(this Stream stream)
        {
            using (var copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                return copy.ToArray();
            }
        }
    }

    public static class WebRequestExtensions
    {
        public static string GetJsonFromUrl(this string url, Action<HttpWebRequest> requestFilter = null, Action<HttpWebResponse> responseFilter = null)
        {
            return Send(url, "GET", null, requestFilter, responseFilter);
        }

        public static string PostJsonToUrl(this string url, object data = null, Action<HttpWebRequest> requestFilter = null, Action<HttpWebResponse> responseFilter = null)
        {
            return Send(url, "POST", data == null ? "" : data as string ?? data.ToJson(), requestFilter, responseFilter);
        }

        public static string PutJsonToUrl(this string url, object data = null, Action<HttpWebRequest> requestFilter = null, Action<HttpWebResponse> responseFilter = null)
        {
            return Send(url, "PUT", data == null ? "" : data as string ?? data.ToJson(), requestFilter, responseFilter);
        }

        public static string DeleteFromUrl(this string url, string acceptContentType = "*/*", Action<HttpWebRequest> requestFilter = null, Action<HttpWebResponse> responseFilter = null)
        {
            return Send(url, "DELETE", null, request => { request.Accept = acceptContentType; requestFilter?.Invoke(request); }, responseFilter);
        }

        /// <summary>Sends the request and reads the answer; an error status throws the WebException.</summary>
        private static string Send(string url, string method, string body, Action<HttpWebRequest> requestFilter, Action<HttpWebResponse> responseFilter)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            request.Accept = "application/json";
            requestFilter?.Invoke(request);
            if (body != null)
            {
                request.ContentType = "application/json";
                using (var writer = new StreamWriter(request.GetRequestStream()))
                {
                    writer.Write(body);
                }
            }
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                responseFilter?.Invoke(response);
                return reader.ReadToEnd();
            }
        }
    }
}

namespace NServiceKit.Text
{
    /// <summary>
    /// A value whose declared type is abstract or an interface (not a collection) is written with its
    /// concrete type in a "__type" field first ("Namespace.Type, Assembly"), and read back by that field.
    /// </summary>
    internal sealed class TypeHintContractResolver : DefaultContractResolver
    {
        private static readonly TypeHintConverter Converter = new TypeHintConverter();

        internal static bool NeedsHint(Type type) => (type.IsAbstract || type.IsInterface) && !typeof(IEnumerable).IsAssignableFrom(type);

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);
            if (NeedsHint(property.PropertyType))
            {
                property.Converter = Converter;
            }
            return property;
        }

        protected override JsonArrayContract CreateArrayContract(Type objectType)
        {
            var contract = base.CreateArrayContract(objectType);
            if (contract.CollectionItemType != null && NeedsHint(contract.CollectionItemType))
            {
                contract.ItemConverter = Converter;
            }
            return contract;
        }
    }

    internal sealed class TypeHintConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => TypeHintContractResolver.NeedsHint(objectType);

        public override void WriteJson(JsonWriter writer, object value, Newtonsoft.Json.JsonSerializer serializer)
        {
            var json = JObject.FromObject(value, serializer);
            json.AddFirst(new JProperty("__type", $"{value.GetType().FullName}, {value.GetType().Assembly.GetName().Name}"));
            json.WriteTo(writer);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, Newtonsoft.Json.JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            var json = JObject.Load(reader);
            var hint = (string)json["__type"] ?? throw new JsonSerializationException($"No __type given for the {objectType.Name}");
            var type = Type.GetType(hint) ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(hint.Split(',')[0].Trim())).FirstOrDefault(t => t != null)
                ?? throw new JsonSerializationException($"Unknown type {hint}");
            json.Remove("__type");
            return json.ToObject(type, serializer);
        }
    }
}
