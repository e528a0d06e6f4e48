/*
 * Sends HTTP requests for a REST connector and turns the responses into typed objects. Each verb
 * method gets a new HttpClient from GetClient. GetClient reuses a static handler chosen by the
 * certificate setting, resolves relative URLs against the configured base URL, copies the request
 * headers, and adds API-key, bearer or basic credentials from the injected task authorizations.
 * Post, Put and Patch first encode their body through PreparePostOrPut. A 401 response raises
 * ClientAuthenticationFailedException when an OAuth2 authorization is present; any other response
 * is returned for ParseResponse to read.
 */
namespace ElbeRix.Flow.Connector.Rest
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Runtime.Serialization;
    using System.Security.Authentication;
    using System.Text;
    using System.Web;
    using System.Xml;
    using System.Xml.Serialization;

    using ElbeRix.Connector.Generated.Rest;
    using ElbeRix.Flow.ApiConnector;
    using ElbeRix.Flow.Connector.Exceptions;
    using ElbeRix.Flow.Connector.Rest.M3;
    using ElbeRix.Flow.Connector.Rest.M3.Configuration;
    using ElbeRix.Flow.Connector.TaskAuthorization;
    using ElbeRix.Framework.Serialization;

    /// <summary>
    /// Keeps one connector configuration, a JSON serializer and the task authorizations for its
    /// whole lifetime; basic credentials set on it apply to each later request it builds.
    /// </summary>
    internal class RestApi : IRestApi, IConfigurationContainer
    {
        private readonly RestConnectorConfiguration connectorConfiguration;

        private readonly ISerializer jsonSerializer;

        private readonly IEnumerable<ITaskAuthorization> taskAuthorization;

        /// <summary>
        /// Static, so it is shared by every RestApi instance and built on first use; GetClient
        /// passes disposeHandler false, so disposing a client leaves it usable.
        /// </summary>
        private static WebRequestHandler handlerCertificateCheck = null;

        /// <summary>
        /// Counterpart whose validation callback accepts any server certificate; it is used when
        /// the configuration's AllowAnyServerCertificate is true.
        /// </summary>
        private static WebRequestHandler handlerTrustAllCertificates = null;

        /// <summary>
        /// Returns the cached handler for the requested mode and builds it on the first call; both
        /// modes turn cookies off, so requests that share a handler carry no cookie state between
        /// them.
        /// </summary>
        private static WebRequestHandler GetHandler(bool trustAllCertificates)
        {
            if (trustAllCertificates == false)
            {
                return handlerCertificateCheck ?? (handlerCertificateCheck = new WebRequestHandler
                {
                    AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate,
                    UseCookies = false
                });
            }

            if (handlerTrustAllCertificates != null)
            {
                return handlerTrustAllCertificates;
            }

            var handler = new WebRequestHandler
            {
                AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate,
                UseCookies = false,
            };

            // The callback returns true whatever SslPolicyErrors are reported, so the TLS
            // handshake accepts any certificate chain.
            handler.ServerCertificateValidationCallback += delegate (object sender,
                System.Security.Cryptography.X509Certificates.X509Certificate certificate,
                System.Security.Cryptography.X509Certificates.X509Chain chain,
                System.Net.Security.SslPolicyErrors errors) { return true; };
            // Stored after the callback is attached, so later calls reuse the handler as
            // configured.
            handlerTrustAllCertificates = handler;

            return handler;
        }

        public RestApi(RestConnectorConfiguration configuration, ISerializer jsonSerializer, IEnumerable<ITaskAuthorization> taskAuthorization = null)
        {
            this.connectorConfiguration = configuration;
            this.jsonSerializer = jsonSerializer;
            // A null list becomes empty, so the OfType queries in the verb methods and GetClient
            // need no null checks.
            this.taskAuthorization = taskAuthorization ?? Enumerable.Empty<ITaskAuthorization>();
        }

        /// <summary>
        /// Returns an empty collection whose ToString gives URL-encoded key=value pairs joined by
        /// '&amp;'; GetClient appends that text for API keys placed in the query. It falls back to
        /// UTF-8 when no encoding is configured.
        /// </summary>
        public NameValueCollection GetQueryStringCollection()
        {
            Encoding encodingForUrlParameters = this.connectorConfiguration.EncodingForUrlParameters ?? Encoding.UTF8;
            return HttpUtility.ParseQueryString(string.Empty, encodingForUrlParameters);
        }

        // A call's credentials stay with this instance; the connector's configured ones are only read.
        private string basicAuthenticationUser;
        private string basicAuthenticationPassword;

        [ApiUsername]
        public string BasicAuthenticationUser
        {
            // Falls back to the configured username only while no user has been set on this
            // instance; setting null restores the fallback.
            get => this.basicAuthenticationUser ?? this.connectorConfiguration.AuthenticationConfiguration.Username;
            set => this.basicAuthenticationUser = value;
        }

        [ApiPassword]
        public string BasicAuthenticationPassword
        {
            // The password depends on the user, not on its own field. Once a user is set here, the
            // local password is used even when null, so a local user is never paired with the
            // configured password; user 'a' with no password set yields null.
            get => this.basicAuthenticationUser != null ? this.basicAuthenticationPassword : this.connectorConfiguration.AuthenticationConfiguration.Password;
            set => this.basicAuthenticationPassword = value;
        }

        public RestConnectorConfiguration ConnectorConfiguration => this.connectorConfiguration;

        /// <summary>
        /// Picks a reader from the response media type, and request.OverrideResponseContentType can
        /// force JSON or XML; output stays null when no branch applies, such as a text/html
        /// response read into a type that is neither string nor Stream.
        /// </summary>
        private void ParseResponse<T>(RestRequest request, HttpResponseMessage response, out T output)
            where T : class
        {
            output = default(T);
            // ContentType can be absent, and then the media type is null and only the override or
            // the last branch applies.
            var responseContentType = response.Content.Headers?.ContentType?.MediaType;
            if (responseContentType == "application/json" ||
                responseContentType == "application/hal+json" ||
                request.OverrideResponseContentType == "application/json")
            {
                // Blocks on Result to read the whole body as text before the JSON serializer
                // parses it.
                output = this.jsonSerializer.Deserialize<T>(new StringReader(response.Content.ReadAsStringAsync().Result));
            }
            else if ((responseContentType == "application/xml" ||
                      responseContentType == "text/xml" ||
                      responseContentType == "application/hal+xml" ||
                      request.OverrideResponseContentType == "application/xml"))
            {
                var stream = response.Content.ReadAsStreamAsync().Result;
                try
                {
                    // Position is reset before each attempt because the first deserializer may
                    // have moved it; this needs a seekable stream.
                    stream.Position = 0;
                    // XmlSerializer is tried first; any exception it throws is swallowed and
                    // counts as a null result.
                    var ser = new XmlSerializer(typeof(T));
                    output = ser.Deserialize(stream) as T;
                }
                catch { output = null; }                
                
                // Falls back to DataContractSerializer when XmlSerializer failed or gave something
                // not castable to T; errors here are not caught and reach the caller.
                if (output == null)
                {
                    stream.Position = 0;
                    var dataContractSerializer = new DataContractSerializer(typeof(T));
                    output = dataContractSerializer.ReadObject(stream) as T;
                }
            }
            else
            {
                // Other media types fill only string or Stream targets; for a Stream subclass the
                // content stream is returned only if the as cast to T succeeds, otherwise null.
                if (typeof(T) == typeof(string))
                {
                    output = response.Content.ReadAsStringAsync().Result as T;
                }
                else if (typeof(T) == typeof(Stream) || typeof(T).IsSubclassOf(typeof(Stream)))
                {
                    output = response.Content.ReadAsStreamAsync().Result as T;
                }
            }
        }

        [RestLoggging(1)]
        public HttpResponseMessage Get(RestRequest request)
        {
            // The client is disposed on return, but the shared handler survives because GetClient
            // built the client with disposeHandler false.
            using (var client = GetClient(request))
            {
                var result = client.GetAsync(request.Url).Result;

                // A 401 becomes an exception only when an OAuth2 authorization is present; without
                // one the 401 response is returned like any other status.
                if (result.StatusCode == HttpStatusCode.Unauthorized &&
                    taskAuthorization.OfType<OAuth2Authorization>().Any())
                {
                    throw new ClientAuthenticationFailedException { ConnectorName = connectorConfiguration.InstanceName };
                }

                return result;
            }
        }

        [RestLoggging(1)]
        public HttpResponseMessage Head(RestRequest request)
        {
            using (var client = GetClient(request))
            {
                // The request is built by hand with the HEAD method; ResponseHeadersRead returns
                // once the headers arrive, since a HEAD response has no body.
                var httpRequestMessage = new HttpRequestMessage(new HttpMethod("HEAD"), request.Url);
                var result = client.SendAsync(httpRequestMessage, HttpCompletionOption.ResponseHeadersRead).Result;

                if (result.StatusCode == HttpStatusCode.Unauthorized &&
                    this.taskAuthorization.OfType<OAuth2Authorization>().Any())
                {
                    throw new ClientAuthenticationFailedException { ConnectorName = connectorConfiguration.InstanceName };
                }

                return result;
            }
        }

        [RestLoggging(1)]
        public HttpResponseMessage Post<T>(RestRequest request, T t)
        {
            using (var client = GetClient(request))
            {
                // Content is null when t is null, and the request is then posted without a body.
                var content = PreparePostOrPut(request, t);
                var result = client.PostAsync(request.Url, content).Result;

                if (result.StatusCode == HttpStatusCode.Unauthorized &&
                    this.taskAuthorization.OfType<OAuth2Authorization>().Any())
                {
                    throw new ClientAuthenticationFailedException { ConnectorName = connectorConfiguration.InstanceName };
                }

                return result;
            }
        }

        /// <summary>
        /// Encodes t as HttpContent by switching on request.ContentType, then copies those
        /// request.ContentHeaders the content does not already carry. A null t returns null and
        /// skips the header copy.
        /// </summary>
        private HttpContent PreparePostOrPut<T>(RestRequest request, T t)
        {
            HttpContent content;
            // Buffer shared by the JSON fallback and the default branch.
            var sb = new StringBuilder();

            if (t != null)
            {
                string outputFormat = request.ContentType;
                switch (outputFormat)    
                {
                    case "application/json":                    
                        // Strings and primitives are written with ToString instead of being
                        // serialized, so t = "abc" sends abc, not "abc" in quotes.
                        if (t is string || t.GetType().IsPrimitive)
                        {
                            content = new StringContent(t.ToString(), request.ContentEncoding, request.ContentType);
                        }
                        else
                        {
                            // If the serializer throws, t's ToString text is appended to sb after
                            // any partial output already written.
                            try
                            {
                                using (var stringWriter = new StringWriter(sb))
                                {
                                    this.jsonSerializer.Serialize(t, stringWriter);
                                }
                            }
                            catch { sb.Append(t); }
                            content = new StringContent(sb.ToString(), request.ContentEncoding, request.ContentType);
                        }

                        break;

                    case "text/xml":
                    case "application/xml":
                        var tType = t.GetType();
                        // As with JSON, strings and primitives go out as their ToString text, with
                        // no XML wrapper.
                        if (tType.IsPrimitive || tType == typeof(string))
                        {
                            content = new StringContent(t.ToString(), request.ContentEncoding, request.ContentType);
                        }
                        else
                        {
                            var stream = new MemoryStream();

                            // Encodings equal to the standard UTF-8, UTF-16 and UTF-32 instances
                            // are swapped for ones without a byte order mark, so the XML writer
                            // puts no BOM before the content.
                            var encoding = request.ContentEncoding;
                            if (encoding.Equals(Encoding.UTF8))
                                encoding = new UTF8Encoding(false);
                            if (encoding.Equals(Encoding.Unicode))
                                encoding = new UnicodeEncoding(bigEndian: false, byteOrderMark: false, throwOnInvalidBytes: true);
                            if (encoding.Equals(Encoding.UTF32))
                                encoding = new UTF32Encoding(bigEndian: false, byteOrderMark: false, throwOnInvalidCharacters: true);

                            // Output is indented, and the XML declaration is written unless
                            // request.XmlOptions asks to omit it; a missing XmlOptions keeps the
                            // declaration.
                            using (var xmlWriter = XmlWriter.Create(stream,
                                new XmlWriterSettings
                                {
                                    Encoding = encoding,
                                    Indent = true,
                                    OmitXmlDeclaration = request.XmlOptions?.OmitXmlDeclaration ?? false
                                }))
                            {
                                // DataContractSerializer is the default; XmlSerializer is used
                                // only when XmlOptions opts in.
                                if (request.XmlOptions != null && request.XmlOptions.UseXmlSerializer)
                                {
                                    var xmlSerializer = new XmlSerializer(t.GetType());
                                    xmlSerializer.Serialize(xmlWriter, t);
                                }
                                else
                                {
                                    new DataContractSerializer(t.GetType()).WriteObject(xmlWriter, t);
                                }

                                // Flush moves buffered output into the MemoryStream and the rewind
                                // lets StreamContent read it from the start. Default writer
                                // settings leave the stream open when the writer is disposed, so
                                // the content stays readable.
                                xmlWriter.Flush();
                                stream.Position = 0;
                                content = new StreamContent(stream);
                            }
                        }

                        break;

                    case "application/octet-stream":
                        // Stream bodies are wrapped as they are, without copying.
                        if (t is Stream || t.GetType().IsSubclassOf(typeof(Stream)))
                        {
                            content = new StreamContent(t as Stream);
                        }
                        else
                        {
                            var stream = new MemoryStream();
                            // leaveOpen true stops the StreamWriter from closing the MemoryStream
                            // when it is disposed, so the content can still read it.
                            using (var sw = new StreamWriter(stream, request.ContentEncoding, 1024, true))
                            {
                                sw.Write(t.ToString());
                                sw.Flush();
                                stream.Position = 0;
                                content = new StreamContent(stream);
                            }
                        }

                        break;
                    case "application/x-www-form-urlencoded":
                        // t must be a sequence of string pairs; any other type makes the as cast
                        // give null, which the FormUrlEncodedContent constructor rejects.
                        content = new FormUrlEncodedContent(t as IEnumerable<KeyValuePair<string, string>>);
                        break;
                    case "multipart/form-data":
                        // Each tuple becomes one part named by Item1. Streams become octet-stream
                        // file parts, FileGalleryRecord values become file parts with a
                        // percent-encoded UTF-8 filename*, and anything else becomes a string part
                        // through ToString.
                        var list = t as List<Tuple<string, object>>;
                        var multipartFormDataContent = new MultipartFormDataContent();
                        foreach (var tuple in list)
                        {
                            if (tuple.Item2 is Stream ||
                                tuple.Item2.GetType().IsSubclassOf(typeof(Stream)))
                            {
                                var streamContent = new StreamContent(tuple.Item2 as Stream);
                                streamContent.Headers.Add("Content-Type", "application/octet-stream");
                                // The hand-built Content-Disposition gives the part the fixed
                                // filename unknown.
                                streamContent.Headers.Add("Content-Disposition", "form-data; name=\"" + tuple.Item1 + "\";filename=\"unknown\"");
                                multipartFormDataContent.Add(streamContent, tuple.Item1);
                            }
                            else if (tuple.Item2 is FileGalleryRecord fgr)
                            {
                                // Percent-encoding lets non-ASCII names through; a filename of "a
                                // b.txt" becomes utf-8''a%20b.txt.
                                var filename = "utf-8''" + Uri.EscapeDataString(fgr.filename);
                                var streamContent = new StreamContent(fgr.data);
                                streamContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream") { CharSet = Encoding.UTF8.WebName };
                                streamContent.Headers.Add("Content-Disposition", $"form-data; name=\"{tuple.Item1}\"; filename*=" + filename);
                                multipartFormDataContent.Add(streamContent, tuple.Item1);
                            }
                            else
                            {
                                multipartFormDataContent.Add(new StringContent(tuple.Item2.ToString()), tuple.Item1);
                            }
                        }

                        content = multipartFormDataContent;
                        break;
                    default:
                        // Any other or null content type lands here: streams pass through, and
                        // other values are sent as text, with text/plain when ContentType is blank
                        // and UTF-8 when ContentEncoding is null.
                        if (t is Stream || t.GetType().IsSubclassOf(typeof(Stream)))
                        {
                            content = new StreamContent(t as Stream);
                        }
                        else
                        {
                            sb.Append(t);
                            var contentType = request.ContentType;
                            if (string.IsNullOrWhiteSpace(contentType))
                                contentType = "text/plain";
                            var encoding = request.ContentEncoding ?? Encoding.UTF8;
                            content = new StringContent(sb.ToString(), encoding, contentType);
                        }
                        break;
                }
            }
            else
                content = null;

            if (request.ContentHeaders != null && content != null)
            {
                foreach (var keyValue in request.ContentHeaders)
                {
                    // The Contains check stops the copy from adding a header the content already
                    // has, such as the Content-Type set above.
                    if (!content.Headers.Contains(keyValue.Item1))
                    {
                        content.Headers.Add(keyValue.Item1, keyValue.Item2);
                    }
                }
            }

            return content;
        }

        [RestLoggging(1)]
        public HttpResponseMessage Delete(RestRequest request)
        {
            using (var client = this.GetClient(request))
            {
                // The base is set whether or not GetClient set it; it affects only relative URLs,
                // because an absolute request.Url ignores BaseAddress.
                client.BaseAddress = new Uri(this.connectorConfiguration.BaseUrl);
                var result = client.DeleteAsync(request.Url).Result;

                if (result.StatusCode == HttpStatusCode.Unauthorized &&
                    this.taskAuthorization.OfType<OAuth2Authorization>().Any())
                {
                    throw new ClientAuthenticationFailedException { ConnectorName = connectorConfiguration.InstanceName };
                }

                return result;
            }
        }

        [RestLoggging(1)]
        public HttpResponseMessage Put<T>(RestRequest request, T t)
        {
            using (var client = this.GetClient(request))
            {
                var content = PreparePostOrPut(request, t);
                var result = client.PutAsync(request.Url, content).Result;

                if (result.StatusCode == HttpStatusCode.Unauthorized &&
                    this.taskAuthorization.OfType<OAuth2Authorization>().Any())
                {
                    throw new ClientAuthenticationFailedException { ConnectorName = connectorConfiguration.InstanceName };
                }

                return result;
            }
        }

        [RestLoggging(1)]
        public HttpResponseMessage Patch<T>(RestRequest request, T t)
        {
            using (var client = this.GetClient(request))
            {
                var content = PreparePostOrPut(request, t);

                // The request is built by hand with the PATCH method and the body;
                // ResponseContentRead buffers the whole body before returning.
                var httpRequestMessage = new HttpRequestMessage(new HttpMethod("PATCH"), request.Url)
                {
                    Content = content
                };

                var result = client.SendAsync(httpRequestMessage, HttpCompletionOption.ResponseContentRead).Result;

                if (result.StatusCode == HttpStatusCode.Unauthorized &&
                    this.taskAuthorization.OfType<OAuth2Authorization>().Any())
                {
                    throw new ClientAuthenticationFailedException { ConnectorName = connectorConfiguration.InstanceName };
                }

                return result;
            }
        }

        /// <summary>
        /// Public wrapper over the out-parameter overload; it returns null when no reader applies
        /// to the response.
        /// </summary>
        [RestLoggging(1)]
        public T ParseResponse<T>(RestRequest request, HttpResponseMessage responseMessage) where T : class
        {
            ParseResponse(request, responseMessage, out T deserial);
            return deserial;
        }

        /// <summary>
        /// Builds a new client on each call and adds headers and credentials to it. API keys placed
        /// in the query are appended to request.Url in place, so the caller's request object keeps
        /// the key afterward.
        /// </summary>
        private HttpClient GetClient(RestRequest request)
        {
            // disposeHandler false keeps the static handler alive when each verb method's using
            // block disposes the client.
            var httpClient = new HttpClient(GetHandler(this.connectorConfiguration.AuthenticationConfiguration.AllowAnyServerCertificate), false);

            // Only URLs that parse as absolute go without a base address; a value such as
            // "items/5" is resolved against the configured BaseUrl.
            if (!Uri.TryCreate(request.Url, UriKind.Absolute, out Uri stuff))
            {
                httpClient.BaseAddress = new Uri(this.connectorConfiguration.BaseUrl);
            }
            else if (!stuff.IsAbsoluteUri)
            {
                httpClient.BaseAddress = new Uri(this.connectorConfiguration.BaseUrl);
            }
                
            // Union drops tuples that compare equal, so a name and value present in both lists is
            // added once; TryAddWithoutValidation skips header format checks.
            var headers = request.Headers.Union(request.CustomHeaders);

            foreach (var header in headers ?? Enumerable.Empty<Tuple<string, string>>())
            {
                httpClient.DefaultRequestHeaders.TryAddWithoutValidation(header.Item1, header.Item2);
            }

            if (request.OperationSecurityConfigurations.Any(r => r.OperationSecurityDefinition is RestApiKeyAuthorizationDefinition))
            {
                foreach (var apiKeyOperationSecurity in request.OperationSecurityConfigurations.Where(r => r.OperationSecurityDefinition is RestApiKeyAuthorizationDefinition)
                                                                    .Select(r => r.OperationSecurityDefinition as RestApiKeyAuthorizationDefinition))
                {
                    // The authorization is matched first by the definition's Name, then by its
                    // ApiKeyName; if neither matches, that definition adds nothing.
                    var apiKey = this.taskAuthorization
                                        .OfType<ApiKeyAuthorization>()
                                        .FirstOrDefault(ta => ta.Name == apiKeyOperationSecurity.Name) ??
                                    this.taskAuthorization
                                            .OfType<ApiKeyAuthorization>()
                                            .FirstOrDefault(ta => ta.Name == apiKeyOperationSecurity.ApiKeyName);

                    if (apiKey != null)
                    {
                        // The matched authorization's own ApiKeyName, not the definition's, names
                        // the header or query parameter.
                        if (apiKeyOperationSecurity.Location == ApiKeyLocation.Header)
                        {
                            httpClient.DefaultRequestHeaders.TryAddWithoutValidation(apiKey.ApiKeyName, apiKey.Value);
                        }

                        if (apiKeyOperationSecurity.Location == ApiKeyLocation.Query)
                        {
                            // Trace: "items" becomes "items?" and then "items?key=v"; "items?a=1"
                            // already has a question mark and does not end with one, so '&' is
                            // added, giving "items?a=1&key=v".
                            var urlHasQuestionmark = request.Url.Contains("?");
                            if (!urlHasQuestionmark)
                            {
                                request.Url += "?";
                            }

                            var collection = this.GetQueryStringCollection();
                            collection.Add(apiKey.ApiKeyName, apiKey.Value);

                            if (!request.Url.EndsWith("?") && (request.Url.Contains("&") || urlHasQuestionmark))
                            {
                                request.Url += "&";
                            }

                            request.Url += collection.ToString();
                        }
                    }
                }
            }

            // Credentials are added only when no Authorization header came from the request
            // headers; OAuth2 comes first, and basic applies only when the operation declares a
            // basic definition.
            if (httpClient.DefaultRequestHeaders.Authorization == null)
            {
                var authH = this.taskAuthorization.OfType<OAuth2Authorization>().FirstOrDefault();
                if (authH != null)
                {
                    httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer",
                                                                                                                                authH.Token);
                }
                else if (request.OperationSecurityConfigurations.Any(r => r.OperationSecurityDefinition is BasicAuthorizationDefinition))
                {
                    // A BasicAuthorization with a non-blank username wins over this instance's
                    // BasicAuthenticationUser, which itself falls back to the configured username.
                    var basicAuthH = this.taskAuthorization.OfType<BasicAuthorization>().FirstOrDefault();
                    if (!string.IsNullOrWhiteSpace(basicAuthH?.Username))
                    {
                        // The header value is the base64 of UTF-8 "user:password"; user "a" with
                        // password "b" gives "YTpi".
                        httpClient.DefaultRequestHeaders.Authorization
                            = new System.Net.Http.Headers
                                    .AuthenticationHeaderValue("Basic",
                                                                Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(basicAuthH.Username + ":" + basicAuthH.Password)));
                    }
                    else if (!string.IsNullOrWhiteSpace(this.BasicAuthenticationUser))
                    {
                        // Reads through the property getters, so the password comes from this
                        // instance when a user was set here and from configuration otherwise.
                        httpClient.DefaultRequestHeaders.Authorization
                            = new System.Net.Http.Headers
                                .AuthenticationHeaderValue("Basic",
                                                            Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(this.BasicAuthenticationUser + ":" + this.BasicAuthenticationPassword)));
                    }
                }
            }

            return httpClient;
        }
    }
}
