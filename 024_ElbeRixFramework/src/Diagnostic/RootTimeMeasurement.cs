/*
 * Runs a delegate inside a new root TimeMeasurement and makes sure the tree is logged at the end.
 * Each overload logs any exception as a context error on the root and rethrows it. Disposal then
 * stops the stopwatch and hands the tree to the diagnostic logger, so the error entry reaches the
 * logger before the timing tree. Overloads differ only in key, context, and sync or async form. A
 * null logger means NcResolver.DiagnosticLogger is used.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Framework.Diagnostic.Log;

namespace ElbeRix.Framework.Diagnostic
{
    public static class RootTimeMeasurement
    {
        public static async Task<T> MeasureAsync<T>(Func<TimeMeasurement, Task<T>> func, INcDiagnosticLogger logger = null)
        {
            // The using declaration disposes at method exit, after the await finishes or after the
            // rethrow, so the elapsed time covers the whole operation.
            using var measurement = new TimeMeasurement(logger);

            try
            {
                // Awaiting here, instead of returning the task, keeps the measurement alive until
                // the task completes.
                return await func(measurement);
            }
            catch (Exception e)
            {
                measurement.LogContextError("Time measurement exception", e);

                // A bare throw keeps the original stack trace.
                throw;
            }
        }
        public static async Task MeasureAsync(Func<TimeMeasurement, Task> func, INcDiagnosticLogger logger = null)
        {
            using var measurement = new TimeMeasurement(logger);

            try
            {
                await func(measurement);
            }
            catch (Exception e)
            {
                measurement.LogContextError("Time measurement exception", e);

                throw;
            }
        }

        public static async Task<T> MeasureAsync<T>(string performanceMeasurementKey, Func<TimeMeasurement, Task<T>> func, INcDiagnosticLogger logger = null)
        {
            using var measurement = new TimeMeasurement(performanceMeasurementKey, logger);

            try
            {
                return await func(measurement);
            }
            catch (Exception e)
            {
                // For key "LoadOrders" the message is "LoadOrders exception"; a null key gives "
                // exception", even though the measurement itself stores EMPTY_KEY.
                measurement.LogContextError(performanceMeasurementKey + " exception", e);

                throw;
            }
        }
        public static async Task MeasureAsync(string performanceMeasurementKey, Func<TimeMeasurement, Task> func, INcDiagnosticLogger logger = null)
        {
            using var measurement = new TimeMeasurement(performanceMeasurementKey, logger);

            try
            {
                await func(measurement);
            }
            catch (Exception e)
            {
                measurement.LogContextError(performanceMeasurementKey + " exception", e);

                throw;
            }
        }

        public static async Task<T> MeasureAsync<T>(string performanceMeasurementKey, DiagnosticContext context, Func<TimeMeasurement, Task<T>> func, INcDiagnosticLogger logger = null)
        {
            using var measurement = new TimeMeasurement(performanceMeasurementKey, context, logger);

            try
            {
                return await func(measurement);
            }
            catch (Exception e)
            {
                measurement.LogContextError(performanceMeasurementKey + " exception", e);

                throw;
            }
        }

        /// <summary>
        /// Synchronous form; disposal runs as soon as func returns or throws.
        /// </summary>
        public static T Measure<T>(string performanceMeasurementKey, Func<TimeMeasurement, T> func, INcDiagnosticLogger logger = null)
        {
            using var measurement = new TimeMeasurement(performanceMeasurementKey, logger);

            try
            {
                return func(measurement);
            }
            catch (Exception e)
            {
                measurement.LogContextError(performanceMeasurementKey + " exception", e);

                throw;
            }
        }
    }
}
