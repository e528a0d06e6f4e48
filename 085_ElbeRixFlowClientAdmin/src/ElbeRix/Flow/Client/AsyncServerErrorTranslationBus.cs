/*
 * Turns asynchronous gateway calls into plain results or user-facing exceptions translated with
 * the bus's Translations. Each call is timed under a NETWORK_CALL measurement, with one nested
 * NETWORK_ATTEMPT measurement around the single attempt made.
 */
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Flow.Strings;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client
{
    public class AsyncServerErrorTranslationBus<TApi> : ServerErrorTranslationBus<TApi>
        where TApi : IFlowServerGateway {
        public AsyncServerErrorTranslationBus(TApi gateway, Translations translations)
            : base(gateway, translations) {
        }

        /// <summary>
        /// Transport errors and unsuccessful responses both end as exceptions from
        /// ToUserMessageException, so the caller only receives Result on success.
        /// </summary>
        public async Task<TResult> AsyncCall<TResult>(Func<TApi, TimeMeasurement, Task<FlowServerResponse<TResult>>> call, TimeMeasurement measurement, bool useRetryer) {
            using (var networkMeasurement = measurement.Spawn("NETWORK_CALL")) {
                FlowServerResponse<TResult> response;
                try {
                    response = await AsyncCallAttempt(call, networkMeasurement, Gateway);
                }
                catch (TransportException e) {
                    throw e.ToUserMessageException(Translations);
                }
                // Checked after the try block, so the exception thrown for a failed response does
                // not pass through the TransportException handler.
                if (response.IsSuccess)
                    return response.Result;

                throw response.Failure.ToUserMessageException(Translations);
            }
        }

        public async Task<TResult> AsyncCall<TResult>(Func<TApi, TimeMeasurement, Task<FlowServerResponse<TResult>>> call, TimeMeasurement measurement) {
            return await AsyncCall(call, measurement, true);
        }

        /// <summary>
        /// The supplied delegate receives the attempt measurement for its own timing, and that
        /// measurement is disposed once the awaited call finishes or throws.
        /// </summary>
        private async Task<FlowServerResponse<TResult>> AsyncCallAttempt<TResult>(Func<TApi, TimeMeasurement, Task<FlowServerResponse<TResult>>> call, TimeMeasurement networkMeasurement, TApi gateway) {
            using (TimeMeasurementNetworkClient attemptMeasurement = networkMeasurement.SpawnNetworkClient("NETWORK_ATTEMPT")) {
                return await call(gateway, attemptMeasurement);
            }
        }
    }
}
