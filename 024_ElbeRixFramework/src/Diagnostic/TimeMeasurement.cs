/*
 * Times a tree of nested operations. A root starts its stopwatch on construction. Children created
 * with Spawn share its logger and are added to its inner list. Disposing the root stops it and
 * passes the whole tree to the diagnostic logger's Log, which serializes it through ToLog. Context
 * messages are written at once through the DiagnosticContextWrapper and also passed up the parent
 * chain through ProcessContextLog, so an ancestor such as TimeMeasurementNetworkServer can collect
 * them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ElbeRix.Framework.DependencyInjection;
using ElbeRix.Framework.Diagnostic.Log;

namespace ElbeRix.Framework.Diagnostic
{
    public class TimeMeasurement : ITimeMeasurement, IDisposable
    {
        private Stopwatch Stopwatch { get; set; }
        private Guid Identity { get; set; }
        private TimeMeasurement Parent { get; set; }
        private string PerformanceMeasurementKey { get; set; }
        private DateTime Start { get; set; }
        /// <summary>
        /// Stays 0 until Stop runs. Disposing a root stops only the root, so a child that is never
        /// stopped or disposed reports 0 in the log.
        /// </summary>
        public long ElapsedMilliseconds { get; private set; }
        private List<TimeMeasurement> InnerMeasurements { get; set; }
        protected DiagnosticContextWrapper ContextWrapper { get; set; }
        /// <summary>
        /// Walks up to the topmost ancestor. For a root with an ExecutionMoveForwardContext and a
        /// child spawned with a WalkNextContext, the child's RootContext is the
        /// ExecutionMoveForwardContext.
        /// </summary>
        public DiagnosticContext RootContext
        {
	        get
	        {
		        if (Parent != null)
		        {
			        return Parent.RootContext;
		        }

		        return ContextWrapper.Context;
	        }
        }
        private INcDiagnosticLogger Logger { get; set; }

        public TimeMeasurement(INcDiagnosticLogger diagnosticLogger = null)
        {
	        // The logger is resolved once here, so later registrations do not affect this
	        // measurement.
	        Init("EMPTY_KEY", new DiagnosticContextBasic(), null, diagnosticLogger ?? NcResolver.DiagnosticLogger);
        }
        internal TimeMeasurement(string performanceMeasurementKey, INcDiagnosticLogger diagnosticLogger = null)
        {
	        Init(performanceMeasurementKey, new DiagnosticContextBasic(), null, diagnosticLogger ?? NcResolver.DiagnosticLogger);
        }
        internal TimeMeasurement(string performanceMeasurementKey, DiagnosticContext context, INcDiagnosticLogger diagnosticLogger = null)
        {
	        Init(performanceMeasurementKey, context, null, diagnosticLogger ?? NcResolver.DiagnosticLogger);
        }

        /// <summary>
        /// Used by TimeMeasurementNetworkClient, which passes no logger, so that child resolves its
        /// own from NcResolver instead of sharing its parent's.
        /// </summary>
        protected TimeMeasurement(string performanceMeasurementKey, TimeMeasurement parent, INcDiagnosticLogger diagnosticLogger = null)
        {
	        Init(performanceMeasurementKey, new DiagnosticContextBasic(), parent, diagnosticLogger ?? NcResolver.DiagnosticLogger);
        }
        private TimeMeasurement(string performanceMeasurementKey, DiagnosticContext context, TimeMeasurement parent, INcDiagnosticLogger diagnosticLogger = null)
        {
	        Init(performanceMeasurementKey, context, parent, diagnosticLogger ?? NcResolver.DiagnosticLogger);
        }

        public void LogContextInfo(string message)
        {
           ContextWrapper.LogInfo(message);
           // The message is logged first, then offered to each ancestor, so it can be both written
           // and collected.
           ProcessContextLog(ContextWrapper, message, null, ContextLogLevel.Info);
        }

        public void LogContextError(string message)
        {
            ContextWrapper.LogError(message);
            ProcessContextLog(ContextWrapper, message, null, ContextLogLevel.Error);
        }
        public void LogContextError(string message, Exception exception)
        {
            ContextWrapper.LogError(message, exception);
            ProcessContextLog(ContextWrapper, message, exception, ContextLogLevel.Error);
        }

        public void LogContextDebug(string message)
        {
            ContextWrapper.LogDebug(message);
            ProcessContextLog(ContextWrapper, message, null, ContextLogLevel.Debug);
        }
        public void LogContextDebug(string message, Exception exception)
        {
            ContextWrapper.LogDebug(message, exception);
            ProcessContextLog(ContextWrapper, message, exception, ContextLogLevel.Debug);
        }

        public TimeMeasurement Spawn(string performanceMeasurementKey)
        {
            // A null context becomes a fresh DiagnosticContextBasic in Init.
            var measurement = new TimeMeasurement(performanceMeasurementKey, null, this, Logger);

            // Adding the child here is what puts it into ToLog's output.
            InnerMeasurements.Add(measurement);

            return measurement;
        }

        public TimeMeasurement Spawn(string performanceMeasurementKey, DiagnosticContext context)
        {
            var measurement = new TimeMeasurement(performanceMeasurementKey, context, this, Logger);

            InnerMeasurements.Add(measurement);

            return measurement;
        }

        public TimeMeasurementNetworkClient SpawnNetworkClient(string performanceMeasurementKey)
        {
	        var measurement = new TimeMeasurementNetworkClient(performanceMeasurementKey, this);

	        InnerMeasurements.Add(measurement);

	        return measurement;
        }

        public void Stop()
        {
	        // Makes Stop idempotent: the first call fixes ElapsedMilliseconds, and later calls,
	        // including the one in Dispose, leave it unchanged.
	        if (!Stopwatch.IsRunning)
	        {
		        return;
	        }

	        Stopwatch.Stop();

	        // This runs before disposing, because of reading from stopwatch to log
	        ElapsedMilliseconds = Stopwatch.ElapsedMilliseconds;
        }

        public void Dispose()
        {
	        Stop();

	        // Only a root logs, so the tree is written once; disposing a child just stops it.
	        if (Parent == null && Logger != null)
	        {
		        Logger.Log(this);
	        }
        }

        /// <summary>
        /// Recursive: each child serializes its own subtree, and Context is this node's own
        /// context, not the root's.
        /// </summary>
        public virtual TimeMeasurementLog ToLog()
        {
	        return new TimeMeasurementLog
	        {
		        Identity = Identity,
		        ParentIdentity = Parent?.Identity ?? Guid.Empty,
		        Context = ContextWrapper.Context,
		        PerformanceMeasurementKey = PerformanceMeasurementKey,
		        Start = Start,
		        ElapsedMilliseconds = ElapsedMilliseconds,
				InnerMeasurementLogs = InnerMeasurements.Select(i => i.ToLog()).ToList()
			};
        }

		protected virtual void ProcessContextLog(DiagnosticContextWrapper contextWrapper, string message, Exception exception, ContextLogLevel logLevel)
		{
			// The base type only relays upward; a root that does not override this drops the
			// entry, since the message was already logged.
			Parent?.ProcessContextLog(contextWrapper, message, exception, logLevel);
		}

		private void Init(string performanceMeasurementKey, DiagnosticContext context, TimeMeasurement parent, INcDiagnosticLogger diagnosticLogger)
        {
	        Logger                     = diagnosticLogger;
	        Identity                   = Guid.NewGuid();
	        InnerMeasurements          = new List<TimeMeasurement>();
	        // A null key becomes EMPTY_KEY, the same key the parameterless constructor uses.
	        PerformanceMeasurementKey  = performanceMeasurementKey ?? "EMPTY_KEY";
	        Parent                     = parent;
	        Start                      = DateTime.Now;

	        Stopwatch = new Stopwatch();
	        Stopwatch.Start();

	        // The supplied context object itself is stamped, so if two measurements share one
	        // context, it ends up holding the later Identity.
	        var refinedContext = context ?? new DiagnosticContextBasic();

	        // Keep measurement identity for relation with network log
	        refinedContext.TimeMeasurementIdentity = Identity;
	        // The wrapper points back at this measurement so the logger can reach RootContext.
	        ContextWrapper = new DiagnosticContextWrapper(diagnosticLogger) { Context = refinedContext, TimeMeasurement = this };
        }
    }
}
