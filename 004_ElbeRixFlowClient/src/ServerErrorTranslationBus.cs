/*
 * Runs gateway calls so that a transport failure and an unsuccessful server reply both surface as
 * a user-facing exception built with the translations. Each call is timed under a NETWORK_CALL
 * measurement. A nested NETWORK_ATTEMPT measurement is handed to the call delegate.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Strings;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Client
{
    public class ServerErrorTranslationBus<TApi> where TApi : IFlowServerGateway
    {
        public ServerErrorTranslationBus(TApi gateway, Translations translations)
        {
            Gateway = gateway;
            Translations = translations;
        }

        protected Translations Translations { get; set; }
		protected TApi Gateway { get; set; }

		public async Task<TResult> CallAsync<TResult>(
            Func<TApi, TimeMeasurement, Task<FlowServerResponse<TResult>>> call,
            TimeMeasurement measurement)
        {
            using (var networkMeasurement = measurement.Spawn("NETWORK_CALL"))
            {
                FlowServerResponse <TResult> r;
                try
                {
                    // Only TransportException is translated here; any other exception from the
                    // call passes through unchanged.
                    r = await CallAttemptAsync(call, networkMeasurement, Gateway);
                }
                catch (TransportException ex)
                {
                    throw ex.ToUserMessageException(Translations);
                } 
                // A reply that arrived but reports failure is turned into an exception from its
                // Failure; otherwise its Result is returned.
                return r.IsSuccess ? r.Result : throw r.Failure.ToUserMessageException(Translations);
            }
        }

        /// <summary>
        /// The same call for replies that carry no result.
        /// </summary>
        public Task CallAsync(
            Func<TApi, TimeMeasurement, Task<FlowServerVoidResponse>> call,
            TimeMeasurement measurement)
        {
            // The void reply is passed where a FlowServerResponse<string> is expected, so void
            // calls go through the same error translation; the string result is not exposed by the
            // returned Task.
            return CallAsync<string>(async (gateway, m) => await call(gateway, m), measurement);
        }

        private static Task<FlowServerResponse<TResult>> CallAttemptAsync<TResult>(
            Func<TApi, TimeMeasurement, Task<FlowServerResponse<TResult>>> call,
            TimeMeasurement networkMeasurement,
            TApi gateway)
        {
            // The delegate's task is returned without being awaited, so the attempt measurement is
            // disposed when the task is handed back, not when it completes.
            using (var attempt = networkMeasurement.SpawnNetworkClient("NETWORK_ATTEMPT"))
            {
                return call(gateway, attempt);
            }
        }
    }
}
