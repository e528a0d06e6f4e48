using ElbeRix.Flow.Client.Remote;

namespace ElbeRix.Flow.Client.Presenter.Impl.Network
{
    /// <summary>
    /// A reply the HTTP channel received: its body, its status and whether the body holds a failure.
    /// </summary>
    public class Response : RemoteResponse
    {
        private readonly Stream _body;

        public Response(Stream body, ResponseStatus status, bool failureInResponseBody)
        {
            _body = body;
            Status = status;
            FailureInResponseBody = failureInResponseBody;
        }

        public override ResponseStatus Status { get; }

        public override Stream ResponseBody => _body;

        public override bool FailureInResponseBody { get; }

        protected override void Dispose(bool disposing)
        {
            if (disposing) _body.Dispose();
        }
    }
}
