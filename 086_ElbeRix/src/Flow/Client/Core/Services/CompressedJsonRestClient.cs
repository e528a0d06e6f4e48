/*
 * Sends REST calls through HttpWebRequest and returns either the status and cookies, a response
 * stream, or a JSON body parsed into a type. BuildHttpRequest copies the MvxRestRequest onto a new
 * HttpWebRequest through a fixed chain of overridable setters. The request body, when one is
 * needed, is written before the response is awaited. The stream path asks the server for gzip or
 * deflate and unwraps the body to match the reported Content-Encoding. MakeRequestFor<T> builds on
 * that path, reading the whole text and deserializing it with the converter from
 * JsonConverterProvider.
 */
#region

using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Platform;
using Cirrious.MvvmCross.Plugins.Network.Rest;
using ElbeRix.Common.Log;
using ElbeRix.Flow.Client.Core.Extensions;

#endregion

namespace ElbeRix.Flow.Client.Core.Services
{
    public class CompressedJsonRestClient
    {
        /// <summary>
        /// Called once per MakeRequestFor call. By default it resolves IMvxJsonConverter from the
        /// Mvx container at that moment, so assigning another factory changes the deserializer for
        /// later calls.
        /// </summary>
        public Func<IMvxJsonConverter> JsonConverterProvider { get; set; }

        public CompressedJsonRestClient()
        {
            // The dictionary starts with one entry; SetSetting and ClearSetting are the only
            // public ways to change it.
            Options = new Dictionary<string, object>();
            Options.Add("ForceWindowsPhoneToUseCompression", "true");
            this.JsonConverterProvider = () => Cirrious.CrossCore.Mvx.Resolve<IMvxJsonConverter>();
        }

        /// <summary>
        /// The setter is protected so subclasses can swap the whole dictionary, but the getter is
        /// private to this class.
        /// </summary>
        protected Dictionary<string, object> Options { private get; set; }

        public void ClearSetting(string key)
        {
            try
            {
                Options.Remove(key);
            }
            catch (KeyNotFoundException)
            {
            }
        }

        public void SetSetting(string key, object value)
        {
            // The indexer adds or overwrites, so setting an existing key again just replaces its
            // value.
            Options[key] = value;
        }

        public async Task<MvxStreamRestResponse> MakeStreamRequest(MvxRestRequest restRequest)
        {
            var httpRequest = BuildHttpRequest(restRequest);

            // The body has to be written to the request stream before the response is requested,
            // and only requests that declare a body get one.
            if (restRequest.NeedsRequestStream)
                await ProcessRequest(restRequest, httpRequest);

            return await ProcessStreamRestResponse(restRequest, httpRequest);
        }

        public async Task<MvxRestResponse> MakeRequest(MvxRestRequest restRequest)
        {
            var httpRequest = BuildHttpRequest(restRequest);

            if (restRequest.NeedsRequestStream)
                await ProcessRequest(restRequest, httpRequest);

            return await ProcessRestResponse(restRequest, httpRequest);
        }

        protected virtual HttpWebRequest BuildHttpRequest(MvxRestRequest restRequest)
        {
            // The web request is created first and each setter then mutates it. SetCustomHeaders
            // runs after SetUserAgent, so a "user-agent" entry in Headers replaces the UserAgent
            // value. The platform hook runs last and sees every earlier setting.
            var httpRequest = CreateHttpWebRequest(restRequest);
            SetMethod(restRequest, httpRequest);
            SetContentType(restRequest, httpRequest);
            SetUserAgent(restRequest, httpRequest);
            SetAccept(restRequest, httpRequest);
            SetCookieContainer(restRequest, httpRequest);
            SetCredentials(restRequest, httpRequest);
            SetCustomHeaders(restRequest, httpRequest);
            SetPlatformSpecificProperties(restRequest, httpRequest);
            return httpRequest;
        }

        private static void SetCustomHeaders(MvxRestRequest restRequest, HttpWebRequest httpRequest)
        {
            if (restRequest.Headers != null)
            {
                foreach (var header in restRequest.Headers)
                {
                    // Indexer assignment replaces any header of the same name already on the
                    // request.
                    httpRequest.Headers[header.Key] = header.Value;
                }
            }
        }

        protected virtual void SetCredentials(MvxRestRequest restRequest, HttpWebRequest httpRequest)
        {
            if (restRequest.Credentials != null)
                httpRequest.Credentials = restRequest.Credentials;
        }

        protected virtual void SetCookieContainer(MvxRestRequest restRequest, HttpWebRequest httpRequest)
        {
            // Any exception from assigning the cookie container is logged as a warning, and the
            // request goes on without cookies instead of failing.
            try
            {
                if (restRequest.CookieContainer != null)
                    httpRequest.CookieContainer = restRequest.CookieContainer;
            }
            catch (Exception ex)
            {
                Mvx.Warning("Error masked during Rest call - cookie creation - {0}", ex.ToString());
            }
        }

        protected virtual void SetAccept(MvxRestRequest restRequest, HttpWebRequest httpRequest)
        {
            if (!string.IsNullOrEmpty(restRequest.Accept))
                httpRequest.Accept = restRequest.Accept;
        }

        protected virtual void SetUserAgent(MvxRestRequest restRequest, HttpWebRequest httpRequest)
        {
            // The user agent goes through the header collection rather than a property.
            if (!string.IsNullOrEmpty(restRequest.UserAgent))
                httpRequest.Headers["user-agent"] = restRequest.UserAgent;
        }

        protected virtual void SetContentType(MvxRestRequest restRequest, HttpWebRequest httpRequest)
        {
            if (!string.IsNullOrEmpty(restRequest.ContentType))
                httpRequest.ContentType = restRequest.ContentType;
        }

        protected virtual void SetMethod(MvxRestRequest restRequest, HttpWebRequest httpRequest)
        {
            httpRequest.Method = restRequest.Verb;
        }

        protected virtual HttpWebRequest CreateHttpWebRequest(MvxRestRequest restRequest)
        {
            return (HttpWebRequest) WebRequest.Create(restRequest.Uri);
        }

        /// <summary>
        /// Empty by default; subclasses can override it to adjust the request after every other
        /// setter has run.
        /// </summary>
        protected virtual void SetPlatformSpecificProperties(MvxRestRequest restRequest, HttpWebRequest httpRequest)
        {
        }

        /// <summary>
        /// Mirrors the already built HttpWebRequest as an HttpRequestMessage with the same URI,
        /// method, Accept value and custom headers. Content type, credentials and cookies are not
        /// carried over.
        /// </summary>
        protected virtual System.Net.Http.HttpRequestMessage BuildHttpClientRequest(MvxRestRequest restRequest
            , HttpWebRequest httpRequest)
        {
            var httpClientRequest = new System.Net.Http.HttpRequestMessage();
            httpClientRequest.RequestUri = httpRequest.RequestUri;
            httpClientRequest.Method = new System.Net.Http.HttpMethod(httpRequest.Method);

            httpClientRequest.Headers.Accept.Add(
                new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue(httpRequest.Accept));

            if (restRequest.Headers != null)
            {
                foreach (var header in restRequest.Headers)
                {
                    httpClientRequest.Headers.Add(header.Key, header.Value);
                }
            }

            return httpClientRequest;
        }

        protected virtual async Task<MvxRestResponse> ProcessRestResponse(MvxRestRequest restRequest
            , HttpWebRequest httpRequest)
        {
            //set up the response object.
            using (var respo = await httpRequest.GetResponseAsync())
            {
            // The using block disposes the response once status and cookies are read; the body is
            // never read on this path.
            var httpResponse = (HttpWebResponse) respo;
            var statusCode = httpResponse.StatusCode;
            return new MvxRestResponse()
            {
                CookieCollection = httpResponse.Cookies,
                Tag = restRequest.Tag,
                StatusCode = statusCode
            };
            }
        }

        protected virtual async Task<MvxStreamRestResponse> ProcessStreamRestResponse(MvxRestRequest restRequest
            , HttpWebRequest httpRequest)
        {
            //set accept encoding only for reading the response stream, setting it in Build will have the server generate a zipped response which can not readed afterwards due to issues in the HttpClientStream
            httpRequest.Headers[HttpRequestHeader.AcceptEncoding] = "gzip,deflate";

            // Not wrapped in using, because the returned stream must stay open for the caller, who
            // then owns it.
            var respo = await httpRequest.GetResponseAsync();
            var httpResponse = (HttpWebResponse) respo;

            var statusCode = httpResponse.StatusCode;

            var stream = httpResponse.GetResponseStream();
            var readStream = stream;

            // The check is a case-insensitive substring test, and gzip is tested first. For
            // example, "GZIP" selects GZipStream and "deflate" selects DeflateStream. Any other
            // value, such as "identity", leaves the raw network stream.
            if (httpResponse.ContentEncoding.ToLower().Contains("gzip"))
            {
                readStream = new System.IO.Compression.GZipStream(stream
                    , System.IO.Compression.CompressionMode.Decompress);
            }
            else if (httpResponse.ContentEncoding.ToLower().Contains("deflate"))
            {
                readStream = new System.IO.Compression.DeflateStream(stream
                    , System.IO.Compression.CompressionMode.Decompress);
            }

            return new MvxStreamRestResponse()
            {
                CookieCollection = httpResponse.Cookies,
                Stream = readStream,
                Tag = restRequest.Tag,
                StatusCode = statusCode
            };
        }

        protected virtual async Task ProcessRequest(MvxRestRequest restRequest, HttpWebRequest httpRequest)
        {
            //get the request stream and write the postdata
            var s = await httpRequest.GetRequestStreamAsync();
            // The request object writes its own body into the stream, and it is flushed so the
            // bytes are pushed out before the response is awaited.
            restRequest.ProcessRequestStream(s);
            s.Flush();
        }

        public async Task<MvxDecodedRestResponse<T>> MakeRequestFor<T>(MvxRestRequest restRequest)
        {
            // The log object spans the whole call and is disposed on return or on an exception.
            using (var log = new MethodCallLog("CompressedJsonRestClient.MakeRequestFor", restRequest.UriLog()))
            {
                // we want to make the usual request, perform the json parsing and then do some 
                // cookie things

                var streamResponse = await MakeStreamRequest(restRequest);
                // Disposing the reader also disposes the decompressing stream and the network
                // stream beneath it.
                using (var reader = new System.IO.StreamReader(streamResponse.Stream))
                {
                    // The whole decoded body is loaded into memory as one string before parsing.
                    var data = reader.ReadToEnd();

                    // A converter is fetched for each call, so changes to JsonConverterProvider
                    // take effect on the next request.
                    var serializer = JsonConverterProvider();
                    var parsed = serializer.DeserializeObject<T>(data);

                    var decodedResponse = new MvxDecodedRestResponse<T>();
                    decodedResponse.CookieCollection = streamResponse.CookieCollection;
                    decodedResponse.Result = parsed;
                    decodedResponse.StatusCode = streamResponse.StatusCode;
                    // The tag comes back through the stream response, which copied it from the
                    // request.
                    decodedResponse.Tag = streamResponse.Tag;
                    return decodedResponse;
                }
            }
        }
    }
}
