/*
 * Abstract, disposable contract for a reply from a remote call: subclasses supply the status code,
 * body stream and failure flag, and this class derives success from the status code.
 */
using System.IO;

namespace ElbeRix.Framework.Communication
{
    using System;
    using System.Net;

    public abstract class RemoteResponse : IDisposable
    {
        public const string FAILURE_RESPONSE_HEADER = "8396AFEF-958A-4087-859E-6A6E2F0D4209";

        public abstract int StatusCode { get; }

        public abstract Stream ResponseBody { get; }

        public bool IsSuccessStatusCode
        {
            // Only exactly 200 counts as success, so 201 or 204 also give false.
            get { return StatusCode == (int)HttpStatusCode.OK; }
        }

        public abstract bool FailureInResponseBody { get; }

        public abstract void Dispose();
    }
}
