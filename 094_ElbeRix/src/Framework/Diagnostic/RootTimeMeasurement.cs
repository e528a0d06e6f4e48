/*
 * Entry points that open a top-level TimeMeasurement, run the caller's delegate with it and
 * dispose it on exit. Disposal stops the stopwatch and, because the measurement has no parent,
 * hands the whole tree to the diagnostic logger. An exception from the delegate is first logged as
 * a context error on the measurement; every overload except MeasureWithExceptionAsFalse then
 * rethrows it. Overloads differ only in whether a key and a context are given and whether the
 * delegate returns a value.
 */
using System;

namespace ElbeRix.Framework.Diagnostic
{
    public class RootTimeMeasurement
    {
        /// <summary>
        /// Swallows any exception and reports it as false, while true means the action finished.
        /// The error is logged before the using block disposes the measurement.
        /// </summary>
        public static bool MeasureWithExceptionAsFalse(string performanceMeasurementKey, Action<TimeMeasurement> action)
        {
            using (TimeMeasurement measurement = new TimeMeasurement(performanceMeasurementKey))
            {
                try
                {
                    action.Invoke(measurement);
                    return true;
                }
                catch (Exception ex)
                {
                    measurement.LogContextError($"{performanceMeasurementKey} exception", ex);
                    return false;
                }                
            }
        }

        public static void Measure(Action<TimeMeasurement> action)
        {
            // The parameterless constructor uses the key EMPTY_KEY and a fresh
            // DiagnosticContextBasic.
            using (TimeMeasurement measurement = new TimeMeasurement())
            {
                try
                {
                    action.Invoke(measurement);
                }
                catch(Exception ex)
                {
                    measurement.LogContextError("Time measurement exception", ex);
                    // A bare throw keeps the original stack trace, and the using block still
                    // disposes the measurement, so the timing is logged even on failure.
                    throw;
                }
            }
        }

        public static void Measure(string performanceMeasurementKey, Action<TimeMeasurement> action)
        {
            using (TimeMeasurement measurement = new TimeMeasurement(performanceMeasurementKey))
            {
                try
                {
                    action.Invoke(measurement);
                }
                catch(Exception ex)
                {
                    measurement.LogContextError($"{performanceMeasurementKey} exception", ex);
                    throw;
                }

            }
        }

        /// <summary>
        /// The given context has its TimeMeasurementIdentity overwritten with the new measurement's
        /// Identity; a null context falls back to a DiagnosticContextBasic.
        /// </summary>
        public static void Measure(string performanceMeasurementKey, DiagnosticContext context, Action<TimeMeasurement> action)
        {
            using (TimeMeasurement measurement = new TimeMeasurement(performanceMeasurementKey, context))
            {
                try
                {
                    action.Invoke(measurement);
                }
                catch(Exception ex)
                {
                    measurement.LogContextError($"{performanceMeasurementKey} exception", ex);
                    throw;
                }
            }
        }

        public static T Measure <T>(Func<TimeMeasurement, T> func)
        {
            using (TimeMeasurement measurement = new TimeMeasurement())
            {
                try
                {
                    // Returning from inside using still runs Dispose, so timing stops and is
                    // logged after the result has been computed.
                    return func.Invoke(measurement);
                }
                catch (Exception ex)
                {
                    measurement.LogContextError("Time measurement exception", ex);
                    throw;
                }
            }
        }

        public static T Measure<T>(string performanceMeasurementKey, Func<TimeMeasurement, T> func)
        {
            using (TimeMeasurement measurement = new TimeMeasurement(performanceMeasurementKey))
            {
                try
                {
                    return func.Invoke(measurement);
                }
                catch (Exception ex)
                {
                    measurement.LogContextError($"{performanceMeasurementKey} exception", ex);
                    throw;
                }

            }
        }

        public static T Measure<T>(string performanceMeasurementKey, DiagnosticContext context, Func<TimeMeasurement, T> func)
        {
            using (TimeMeasurement measurement = new TimeMeasurement(performanceMeasurementKey, context))
            {
                try
                {
                    return func.Invoke(measurement);
                }
                catch (Exception ex)
                {
                    measurement.LogContextError($"{performanceMeasurementKey} exception", ex);
                    throw;
                }
            }
        }
    }
}
