/*
 * Calls a flow server gateway and turns its failures into user-facing exceptions built with the
 * given translations. Call opens a NETWORK_CALL measurement and runs the request through a new
 * Retryer. Each attempt gets its own NETWORK_ATTEMPT measurement that records the response's
 * network log. A TransportException that escapes the retries and a failed response are both
 * converted by ToUserMessageException; a successful response yields only its Result.
 */
using System;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.DependencyInjection;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client
{
    public class ServerErrorTranslationBus<TApi>
        where TApi : IFlowServerGateway
    {
        protected Translations Translations { get; set; }
        protected TApi Gateway { get; set; }

        public ServerErrorTranslationBus(TApi gateway, Translations translations)
        {
            Gateway = gateway;
            Translations = translations;
        }

        public TResult Call<TResult>(
            Func<TApi, TimeMeasurement, FlowServerResponse<TResult>> call,
            TimeMeasurement measurement, bool useRetryer)
        {
            // The using block closes the call measurement even when an exception is thrown or
            // translated.
            using (var networkMeasurement = measurement.Spawn("NETWORK_CALL"))
            {
                FlowServerResponse<TResult> response;
                try
                {
                    var retryer = CreateRetryer();

                    response = retryer.Try(
                        (gateway) => CallAttempt(call, networkMeasurement, gateway), useRetryer);
                }
                catch (TransportException transport)
                {
                    throw transport.ToUserMessageException(Translations);
                }

                // Success is checked only after the retries. A failure response from the server is
                // therefore not retried; only transport exceptions are.
                if(response.IsSuccess) return response.Result;
                throw response.Failure.ToUserMessageException(Translations);
            }
        }

        public TResult Call<TResult>(
            Func<TApi, TimeMeasurement, FlowServerResponse<TResult>> call,
            TimeMeasurement measurement)
        {
            return Call(call, measurement, true);
        }

        private static FlowServerResponse<TResult> CallAttempt<TResult>(
            Func<TApi, TimeMeasurement, FlowServerResponse<TResult>> call,
            TimeMeasurement networkMeasurement, TApi gateway)
        {
            // Each attempt's measurement is disposed when that attempt ends, including attempts
            // that throw and are retried.
            using (var timeMeasurementNetworkClient = networkMeasurement.SpawnNetworkClient("NETWORK_ATTEMPT"))
            {
                var result = call(gateway, timeMeasurementNetworkClient);

                // The null checks hand on null when the result or its NetworkLog is missing,
                // rather than throwing here.
                NcResolver.DiagnosticLogger.LogNetworkContextlogs(
                    timeMeasurementNetworkClient, result != null ? result.NetworkLog : null);

                timeMeasurementNetworkClient.AddNetworkMeasurementLog(
                    result != null ? result.NetworkLog != null ? result.NetworkLog.MeasurementLog : null : null);

                return result;
            }
        }

        private Retryer<TApi> CreateRetryer()
        {
            return new Retryer<TApi>(Gateway);
        }
    }
}
