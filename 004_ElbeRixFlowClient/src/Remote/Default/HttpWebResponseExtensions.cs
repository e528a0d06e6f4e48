/*
 * Converts an HttpWebResponse into a RemoteResponse that owns an in-memory copy of the body. The
 * copy carries a status derived from the HTTP status code and a flag set by a fixed marker header.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;

namespace ElbeRix.Flow.Client.Remote.Default
{
    public static class HttpWebResponseExtensions
    {
        /// <summary>
        /// Reads the whole body into memory, so the web response can be disposed while the remote
        /// response stays readable. The failure header's presence marks a failure in the body.
        /// </summary>
        public static RemoteResponse ToResponse(this HttpWebResponse httpWebResponse)
        {
            var body = new MemoryStream();
            using (var responseStream = httpWebResponse.GetResponseStream())
            {
                responseStream.CopyTo(body);
            }
            body.Position = 0L;

            // Only 200 counts as OK. A 401 whose WWW-Authenticate header starts with Basic becomes
            // BasicAuthRequired. Everything else, such as 204, 500 or a 401 with a Bearer
            // challenge, is Failure. A missing header reads as empty.
            var status = httpWebResponse.StatusCode == HttpStatusCode.OK ? ResponseStatus.OK
                : httpWebResponse.StatusCode == HttpStatusCode.Unauthorized && (httpWebResponse.Headers["WWW-Authenticate"] ?? "").StartsWith("Basic") ? ResponseStatus.BasicAuthRequired
                : ResponseStatus.Failure;

            // Only the marker header's presence is checked, not its value.
            return new HttpRemoteResponse(body, status, httpWebResponse.Headers.AllKeys.Contains("8396AFEF-958A-4087-859E-6A6E2F0D4209"));
        }

        private class HttpRemoteResponse : RemoteResponse
        {
            private readonly Stream body;
            private readonly ResponseStatus status;
            private readonly bool failureInResponseBody;

            public HttpRemoteResponse(Stream body, ResponseStatus status, bool failureInResponseBody)
            {
                this.body = body;
                this.status = status;
                this.failureInResponseBody = failureInResponseBody;
            }

            public override ResponseStatus Status => status;

            public override Stream ResponseBody => body;

            public override bool FailureInResponseBody => failureInResponseBody;

            /// <summary>
            /// The body stream belongs to this response and is released with it.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    body.Dispose();
                }
            }
        }
    }
}
