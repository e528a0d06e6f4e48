/*
 * Sends REST requests over a native HTTP message handler and turns the replies into response
 * objects, optionally deserializing JSON bodies. Each request call creates a fresh handler with
 * its own cookie container and gzip/deflate decompression. BuildHttpClientRequest then fills a
 * request message through a fixed chain of overridable setters, ProcessRequest attaches any body,
 * and ProcessResponse or ProcessStreamResponse sends it and maps the reply. MakeRequestFor builds
 * on the stream path, reading the body as text and handing it to the converter that
 * JsonConverterProvider supplies. The download-stream methods skip that chain and issue a bare GET
 * with caller headers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Platform;
using Cirrious.MvvmCross.Plugins.Network.Rest;
using ModernHttpClient;
using ElbeRix.Common.Log;
using ElbeRix.Flow.Client.Core.Extensions;

namespace ElbeRix.Flow.Client.Android
{
    /// <summary>
    ///   Http client implementation using Newtonsoft.Json
    /// </summary>
    public class AndroidJsonRestClient
    {
        /// <summary>
        /// Settings bag written by SetSetting and ClearSetting and seeded with one compression
        /// entry by the constructor; because the getter is private, only this class can read it.
        /// </summary>
        protected Dictionary<string, object> Options
        {
            private get;
            set;
        }

        /// <summary>
        /// Factory invoked on each MakeRequestFor call to obtain the JSON converter; assign a
        /// different delegate to deserialize without the MvvmCross service locator.
        /// </summary>
        public Func<IMvxJsonConverter> JsonConverterProvider
        {
            get; 
            set; 
        }

        public AndroidJsonRestClient()
        {
            Options = new Dictionary<string, object>() { { "ForceWindowsPhoneToUseCompression", "true" } };

            // Resolution is deferred into the lambda, so the converter only has to be registered
            // by the time the first decoded request runs, not when the client is constructed.
            JsonConverterProvider = () => Mvx.Resolve<IMvxJsonConverter>();
        }

        public void ClearSetting(string key)
        {
            try
            {
                // Dictionary.Remove returns false for an absent key, so clearing a setting that
                // was never set does nothing.
                Options.Remove(key);
            }
            catch (KeyNotFoundException) { }
        }

        public void SetSetting(string key, object value)
        {
            // The indexer adds new keys and overwrites existing ones, so repeated calls with the
            // same key keep only the last value.
            Options[key] = value;
        }

        public async Task<MvxStreamRestResponse> MakeStreamRequest(MvxRestRequest restRequest)
        {
            // A new handler per call means cookies do not carry over between requests unless the
            // request supplies its own container, which SetCookieContainer swaps in.
            var messageHandler = new NativeMessageHandler() {CookieContainer = new CookieContainer(), AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate};
            var httpClientRequest = BuildHttpClientRequest(restRequest, messageHandler);

            // deal with potential body / request stuff
            if ( restRequest.NeedsRequestStream )
            {
                // Only requests that declare a body get content; others go out with Content left
                // null.
                ProcessRequest(restRequest, httpClientRequest);
            }

            return await ProcessStreamResponse(restRequest, httpClientRequest, messageHandler);
        }

        public async Task<MvxRestResponse> MakeRequest(MvxRestRequest restRequest)
        {
            var messageHandler = new NativeMessageHandler() {CookieContainer = new CookieContainer(), AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate};
            var httpClientRequest = BuildHttpClientRequest(restRequest, messageHandler);

            // deal with potential body / request stuff
            if ( restRequest.NeedsRequestStream )
            {
                ProcessRequest(restRequest, httpClientRequest);
            }

            return await ProcessResponse(restRequest, httpClientRequest, messageHandler);
        }

        protected virtual HttpRequestMessage BuildHttpClientRequest( MvxRestRequest restRequest, NativeMessageHandler messageHandler )
        {
            var httpClientRequest = new HttpRequestMessage
                {
                    RequestUri = restRequest.Uri
                };

            // The cookie and credential setters act on the handler rather than the message, so
            // they take effect through the HttpClient that the response methods build around that
            // handler later.
            SetMethod(restRequest, httpClientRequest);

            SetContentType(restRequest, httpClientRequest);

            // more setup

            SetUserAgent(restRequest, httpClientRequest);
            SetAccept(restRequest, httpClientRequest);
            SetCookieContainer(restRequest, messageHandler);
            SetCredentials(restRequest, messageHandler);
            SetCustomHeaders(restRequest, httpClientRequest);
            SetPlatformSpecificProperties(restRequest, httpClientRequest);

            return httpClientRequest;
        }

        private static void SetCustomHeaders(MvxRestRequest restRequest, HttpRequestMessage httpRequest)
        {
            if ( restRequest.Headers != null )
            {
                foreach ( var header in restRequest.Headers )
                {
                    // Headers.Add validates names and values, so a content header such as
                    // Content-Type placed here throws InvalidOperationException instead of being
                    // sent.
                    httpRequest.Headers.Add(header.Key, header.Value);
                }
            }
        }

        protected virtual void SetCredentials(MvxRestRequest restRequest, NativeMessageHandler messageHandler)
        {
            if ( restRequest.Credentials != null )
            {
                messageHandler.Credentials = restRequest.Credentials;
            }
        }

        protected virtual void SetCookieContainer(MvxRestRequest restRequest, NativeMessageHandler messageHandler)
        {
            try
            {
                if ( restRequest.CookieContainer != null )
                {
                    messageHandler.CookieContainer = restRequest.CookieContainer;
                }
            }
            catch ( Exception e )
            {
                // Any failure while swapping the container is logged as a warning and swallowed,
                // leaving the handler's fresh per-call container in place.
                Mvx.Warning("Error masked during Rest call - cookie creation - {0}", e.ToString());
            }
        }

        protected virtual void SetAccept(MvxRestRequest restRequest, HttpRequestMessage httpRequest)
        {
            if ( !string.IsNullOrEmpty(restRequest.Accept) )
            {
                httpRequest.Headers.Add("Accept", restRequest.Accept);
            }
        }

        protected virtual void SetUserAgent(MvxRestRequest restRequest, HttpRequestMessage httpRequest)
        {
            if ( !string.IsNullOrEmpty(restRequest.UserAgent) )
            {
                httpRequest.Headers.Add("user-agent", restRequest.UserAgent);
            }
        }

        /// <summary>
        /// Empty hook; when a body exists, the content type is applied in ProcessRequest from the
        /// request's ContentType.
        /// </summary>
        protected virtual void SetContentType(MvxRestRequest restRequest, HttpRequestMessage httpRequest)
        {
        }

        protected virtual void SetMethod(MvxRestRequest restRequest, HttpRequestMessage httpRequest)
        {
            // Any verb other than exactly "GET", for example "PUT" or lowercase "get", is sent as
            // POST.
            httpRequest.Method = restRequest.Verb == "GET" ? HttpMethod.Get : HttpMethod.Post;
        }

        protected virtual HttpWebRequest CreateHttpWebRequest(MvxRestRequest restRequest)
        {
            return (HttpWebRequest)WebRequest.Create(restRequest.Uri);
        }

        /// <summary>
        /// Empty hook for subclasses to adjust the message after all other setters have run.
        /// </summary>
        protected virtual void SetPlatformSpecificProperties(MvxRestRequest restRequest, HttpRequestMessage httpRequest)
        {
        }

        protected virtual async Task<MvxRestResponse> ProcessResponse(MvxRestRequest restRequest, HttpRequestMessage httpRequest, NativeMessageHandler messageHandler)
        {
            using ( var httpClient = new HttpClient(messageHandler) )
            {
                var response = await httpClient.SendAsync(httpRequest).ConfigureAwait(false);
                // Cookies are read from the handler's container after the exchange, so the
                // collection reflects its state once the response has arrived.
                var cookies = messageHandler.CookieContainer.GetCookies(httpRequest.RequestUri);

                if ( !response.IsSuccessStatusCode )
                {
                    // This failure carries only the reason phrase; unlike the stream path, no
                    // status code or body is attached.
                    throw new WebException( response.ReasonPhrase );
                }

                // convert the information returned into the right response and execute on the UI thread
                return new MvxRestResponse
                    {
                        CookieCollection = cookies, 
                        Tag = restRequest.Tag, 
                        StatusCode = response.StatusCode
                    };
            }
        }

        protected virtual async Task<MvxStreamRestResponse> ProcessStreamResponse(MvxRestRequest restRequest, HttpRequestMessage httpRequest, NativeMessageHandler messageHandler)
        {
            using ( var httpClient = new HttpClient(messageHandler) )
            {
                // ResponseContentRead buffers the whole body before the await completes, so the
                // stream read next is already in memory.
                var response = await httpClient.SendAsync(httpRequest, HttpCompletionOption.ResponseContentRead).ConfigureAwait(false);

                var responseStream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
                var cookies = messageHandler.CookieContainer.GetCookies(httpRequest.RequestUri);

                if ( !response.IsSuccessStatusCode )
                {
                    var exception = new WebException( response.ReasonPhrase );
                    // Callers catching the exception can read the numeric status, for example 404,
                    // and the error body from Data under these two keys.
                    exception.Data.Add("StatusCode", (int)response.StatusCode);
                    exception.Data.Add("ResponseStream", responseStream);
                    throw exception;
                }

                // convert the information returned into the right response and execute on the UI thread
                return new MvxStreamRestResponse
                    {
                        CookieCollection = cookies, 
                        Stream = responseStream, 
                        Tag = restRequest.Tag, 
                        StatusCode = response.StatusCode
                    };
            }
        }

        protected virtual void ProcessRequest(MvxRestRequest restRequest, HttpRequestMessage httpRequest)
        {
            var requestStream = new MemoryStream();
            // The request writes its body into a memory buffer first; the buffer is then rewound
            // to 0 so StreamContent sends from the start.
            restRequest.ProcessRequestStream(requestStream);
            requestStream.Flush();

            // send off the data...
            requestStream.Position = 0;
            // An empty body, with zero bytes written, leaves Content null, so no Content-Type
            // header is sent either.
            if ( requestStream.Length > 0 )
            {
                httpRequest.Content = new StreamContent(requestStream);
                httpRequest.Content.Headers.ContentType = new MediaTypeHeaderValue(restRequest.ContentType);
            }
        }

        public async Task<MvxDecodedRestResponse<T>> MakeRequestFor<T>(MvxRestRequest restRequest)
        {
            // Wraps the whole call, including reading and deserializing, in a logging scope that
            // closes when the method returns or throws.
            using ( new MethodCallLog("CompressedJsonRestClient.MakeRequestFor", restRequest.UriLog()) )
            {
                var result = await MakeStreamRequest(restRequest).ConfigureAwait(false);
                // Disposing the reader also closes the response stream once the body has been read
                // whole into a string.
                using ( var fileStreamReader = new StreamReader(result.Stream) )
                {
                    var content = await fileStreamReader.ReadToEndAsync().ConfigureAwait(false);
                    // Deserialization errors propagate to the caller; cookies, status code and tag
                    // are copied unchanged from the stream response.
                    var deserialized = JsonConverterProvider().DeserializeObject<T>(content);
                    return new MvxDecodedRestResponse<T>()
                        {
                            CookieCollection = result.CookieCollection, 
                            Result = deserialized, 
                            StatusCode = result.StatusCode, 
                            Tag = result.Tag
                        };
                }
            }
        }

        public Stream MakeRequestForDownloadStream(Uri uri, Dictionary<string, string> headers)
        {
            using ( var client = new HttpClient(new NativeMessageHandler()))
            {
                var request = new HttpRequestMessage(HttpMethod.Get, uri);
                // TryAddWithoutValidation skips header parsing, and a header the collection
                // refuses is dropped without throwing; a null dictionary throws here instead.
                foreach ( var pair in headers )
                {
                    request.Headers.TryAddWithoutValidation(pair.Key, pair.Value);
                }

                // Blocks the calling thread on Result until the response arrives, so send errors
                // surface wrapped in AggregateException.
                var response = client.SendAsync(request).Result;
                if ( response.IsSuccessStatusCode )
                {
                    return response.Content.ReadAsStreamAsync().Result;
                }
                throw new WebException(response.ReasonPhrase);
            }
        }

        public async Task<Stream> MakeRequestForDownloadStreamAsync(Uri uri, Dictionary<string, string> headers)
        {
            using ( var client = new HttpClient(new NativeMessageHandler()))
            {
                var request = new HttpRequestMessage(HttpMethod.Get, uri);
                foreach (var pair in headers)
                {
                    request.Headers.TryAddWithoutValidation(pair.Key, pair.Value);
                }

                // Same request as the blocking version but awaited, so send errors propagate as
                // the original exception rather than wrapped.
                var response = await client.SendAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    return await response.Content.ReadAsStreamAsync();
                }

                throw new WebException(response.ReasonPhrase);
            }
        }
    }
}
