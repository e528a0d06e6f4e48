/*
 * Concrete RemoteResponse that keeps the body stream, status code and failure flag given at
 * construction and returns them unchanged.
 */
using System.IO;

namespace ElbeRix.Framework.Communication
{
    public class Response : RemoteResponse
    {
        /// <summary>
        /// Not readonly, because Dispose clears it.
        /// </summary>
        private Stream body;
        private readonly int statusCode;
        private readonly bool failureInResponseBody;

        public Response(Stream stream, int statusCode, bool failureInResponseBody)
        {
            body = stream;
            this.statusCode = statusCode;
            this.failureInResponseBody = failureInResponseBody;
        }

        public override Stream ResponseBody
        {
            get { return body; }
        }

        public override int StatusCode
        {
            get { return statusCode; }
        }

        public override bool FailureInResponseBody
        {
            get { return this.failureInResponseBody; }
        }

        /// <summary>
        /// Disposes the stream and clears the field, so ResponseBody returns null afterward and a
        /// second Dispose does nothing.
        /// </summary>
        public override void Dispose()
        {
            if (body != null)
            {
                body.Dispose();
                body = null;
            }
        }
    }
}
