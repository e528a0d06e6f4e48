using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using ElbeRix.Framework.Communication;

namespace ElbeRix.Framework.Extensions
{
    public static class HttpWebResponseExtensions
    {
        /// <summary>
        /// Converts response returned from request to Flow comparable Response object.
        /// </summary>
        /// <param name="httpWebResponse">Response returned from request</param>
        /// <returns>Flow comparable Response object</returns>
        public static Response ToResponse(this HttpWebResponse httpWebResponse)
        {
            // The response is only flagged by whether this header key is present; its value is
            // never read.
            return new Response(GetResponseStream(httpWebResponse.GetResponseStream()), (int)httpWebResponse.StatusCode,
                httpWebResponse.Headers.AllKeys.Contains("8396AFEF-958A-4087-859E-6A6E2F0D4209"));
        }

        /// <summary>
        /// The body is buffered fully into memory so the response can be disposed while the copy
        /// stays readable. Position is reset to 0 so readers start at the beginning.
        /// </summary>
        private static Stream GetResponseStream(Stream responseStream)
        {
            var stream = new MemoryStream();
            responseStream.CopyTo(stream);
            stream.Position = 0L;
            return stream;
        }

        /// <summary>
        /// Returns a response of WebResponse asyncronously.
        /// </summary>
        /// <param name="request">WebRequest to be invoked</param>
        /// <returns>Returned WebResponse object</returns>
        public static WebResponse GetResponse(this WebRequest request)
        {
            // This blocks the calling thread until the callback fires, then EndGetResponse
            // rethrows any request error. Calling it on a thread the callback needs would
            // deadlock.
            var autoResetEvent = new AutoResetEvent(false);
            var asyncResult = request.BeginGetResponse(r => { autoResetEvent.Set(); }, null);
            autoResetEvent.WaitOne();
            return request.EndGetResponse(asyncResult);
        }

        /// <summary>
        /// Returns stream of WebRequest asyncronously.
        /// </summary>
        /// <param name="request">WebRequest to be invoked</param>
        /// <returns>Returned Stream</returns>
        public static Stream GetRequestStream(this WebRequest request)
        {
            var autoResetEvent = new AutoResetEvent(false);
            var asyncResult = request.BeginGetRequestStream(r => { autoResetEvent.Set(); }, null);
            autoResetEvent.WaitOne();
            return request.EndGetRequestStream(asyncResult);
        }
    }
}
