using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl
{
    public static class FlowServerContactFailureExtensions
    {
        /// <summary>
        /// A server that asks for basic authentication becomes a challenge; a server's own failure
        /// its translated message; an unreachable server or any other error the server-unavailable
        /// text, with the exception's message as detail.
        /// </summary>
        public static Failure ToFailure(this FlowServerContactFailure failure, Translations translations) =>
            failure.Reason switch
            {
                FlowServerContactFailure.ContactFailureReason.BasicAuthenticationRequired =>
                    Failure.WithAuthChallenge(HttpAuthenticationType.Basic),
                FlowServerContactFailure.ContactFailureReason.ServerFailure =>
                    Failure.WithFlowClientErrorMessage(failure.ServerFailure.TranslatedMessage(translations),
                        failure.ServerFailure.DetailText, string.Empty),
                _ => Failure.WithFlowClientErrorMessage(
                    translations[FlowServerFailureReason.ServerUnavailable]?.Invoke(Array.Empty<string>()) ?? "Server unavailable",
                    (failure.TransportException as Exception ?? failure.OtherException)?.Message, string.Empty)
            };
    }
}
