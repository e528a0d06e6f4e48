/*
 * Times a block of work with a Stopwatch and builds a tree of nested measurements: Spawn and
 * SpawnNetworkClient create children whose Parent is this measurement and keep them in
 * InnerMeasurements. Each context log call goes to the resolved diagnostic logger and then travels
 * up through Parent via ProcessContextLog, which only forwards at this level but lets a subclass
 * such as TimeMeasurementNetworkServer collect messages. Only a root, whose Parent is null, sends
 * itself to the diagnostic logger on Dispose, so children are reported inside the root's ToLog
 * tree.
 */
using ElbeRix.Framework.DependencyInjection;
using ElbeRix.Framework.Diagnostic.Log;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace ElbeRix.Framework.Diagnostic
{
    public class TimeMeasurement : IDisposable
    {
        private Stopwatch Stopwatch { get; set; }
        private Guid Identity { get; set; }
        private TimeMeasurement Parent { get; set; }
        private string PerformanceMeasurementKey { get; set; }
        private DateTime Start { get; set; }
        public long ElapsedMilliseconds { get; private set; }
        private List<TimeMeasurement> InnerMeasurements { get; set; }
        protected DiagnosticContextWrapper ContextWrapper { get; set; }
        /// <summary>
        /// Follows Parent links up to the root and returns the root's context; for example, a
        /// grandchild of a measurement opened with an ExecutionMoveForwardContext returns that
        /// context.
        /// </summary>
        public DiagnosticContext RootContext
        {
            get
            {
                if (Parent == null)
                    return ContextWrapper.Context;

                return Parent.RootContext;
            }
        }
        private INcDiagnosticLogger Logger { get; set; }

        /// <summary>
        /// Constructors differ only in defaults: a missing context becomes DiagnosticContextBasic,
        /// and a missing parent makes a root.
        /// </summary>
        internal TimeMeasurement()
        {
            Init("EMPTY_KEY", new DiagnosticContextBasic(), null);
        }

        internal TimeMeasurement(string performanceMeasurementKey)
        {
            Init(performanceMeasurementKey, new DiagnosticContextBasic(), null);
        }

        internal TimeMeasurement(string performanceMeasurementKey, DiagnosticContext context)
        {
            Init(performanceMeasurementKey, context, null);
        }

        protected TimeMeasurement(string performanceMeasurementKey, TimeMeasurement parent)
        {
            Init(performanceMeasurementKey, new DiagnosticContextBasic(), parent);
        }

        private TimeMeasurement(string performanceMeasurementKey, DiagnosticContext context, TimeMeasurement parent)
        {
            Init(performanceMeasurementKey, context, parent);
        }

        /// <summary>
        /// Each LogContext method first logs through the wrapper, then passes the same message up
        /// the parent chain via ProcessContextLog.
        /// </summary>
        public void LogContextInfo(string message)
        {
            ContextWrapper.LogInfo(message);
            this.ProcessContextLog(ContextWrapper, message, null, ContextLogLevel.Info);
        }

        public void LogContextError(string message)
        {
            ContextWrapper.LogError(message);
            this.ProcessContextLog(ContextWrapper, message, null, ContextLogLevel.Error);
        }

        public void LogContextError(string message, Exception exception)
        {
            ContextWrapper.LogError(message, exception);
            this.ProcessContextLog(ContextWrapper, message, exception, ContextLogLevel.Error);
        }

        public void LogContextDebug(string message)
        {
            ContextWrapper.LogDebug(message);
            this.ProcessContextLog(ContextWrapper, message, null, ContextLogLevel.Debug);
        }

        public void LogContextDebug(string message, Exception exception)
        {
            ContextWrapper.LogDebug(message, exception);
            this.ProcessContextLog(ContextWrapper, message, exception, ContextLogLevel.Debug);
        }

        /// <summary>
        /// The child starts timing in its constructor, and a null context becomes a
        /// DiagnosticContextBasic in Init. Disposing a child stops it but does not log it on its
        /// own.
        /// </summary>
        public TimeMeasurement Spawn(string performanceMeasurementKey)
        {
            TimeMeasurement spawnMeasurement = new TimeMeasurement(performanceMeasurementKey, null, this);
            InnerMeasurements.Add(spawnMeasurement);
            return spawnMeasurement;
        }

        public TimeMeasurement Spawn(string performanceMeasurementKey, DiagnosticContext context)
        {
            TimeMeasurement spawnMeasurement = new TimeMeasurement(performanceMeasurementKey, context, this);
            InnerMeasurements.Add(spawnMeasurement);
            return spawnMeasurement;
        }

        public TimeMeasurementNetworkClient SpawnNetworkClient(string performanceMeasurementKey)
        {
            TimeMeasurementNetworkClient timeMeasurement = new TimeMeasurementNetworkClient(performanceMeasurementKey, this);
            InnerMeasurements.Add(timeMeasurement);
            return timeMeasurement;
        }

        /// <summary>
        /// A second call, or Dispose after an explicit Stop, returns early and keeps the first
        /// elapsed value.
        /// </summary>
        public void Stop()
        {
            if (!Stopwatch.IsRunning)
                return;

            Stopwatch.Stop();
            this.ElapsedMilliseconds = Stopwatch.ElapsedMilliseconds;
        }

        public void Dispose()
        {
            this.Stop();
            if(this.Parent == null)
                NcResolver.DiagnosticLogger.Log(this);
        }

        /// <summary>
        /// Recurses into every child to snapshot the tree as it stands now; a child that is still
        /// running reports 0 milliseconds.
        /// </summary>
        public virtual TimeMeasurementLog ToLog()
        {
            return new TimeMeasurementLog
            {
                Identity = Identity,
                ParentIdentity = Parent != null ? Parent.Identity : Guid.Empty,
                Context = ContextWrapper.Context,
                PerformanceMeasurementKey = this.PerformanceMeasurementKey,
                Start = this.Start,
                ElapsedMilliseconds = this.ElapsedMilliseconds,
                InnerMeasurementLogs = this.InnerMeasurements.Select(i => i.ToLog()).ToList()
            };
        }

        /// <summary>
        /// Forwards up to the parent at each level, so a message reaches the first measurement in
        /// the chain, starting with this one, that overrides this method; a plain root drops it.
        /// </summary>
        protected virtual void ProcessContextLog(DiagnosticContextWrapper contextWrapper, string message, Exception exception, ContextLogLevel logLevel)
        {
            if(this.Parent != null)
                this.Parent.ProcessContextLog(contextWrapper, message, exception, logLevel);
        }

        /// <summary>
        /// Start is read just before the stopwatch starts, so both describe the same moment. The
        /// context object is changed in place, so a context shared by several measurements ends up
        /// holding the Identity of the last one created.
        /// </summary>
        private void Init(string performanceMeasurementKey, DiagnosticContext context, TimeMeasurement parent)
        {
            Identity = Guid.NewGuid();
            InnerMeasurements = new List<TimeMeasurement>();
            PerformanceMeasurementKey = performanceMeasurementKey ?? "EMPTY_KEY";
            Parent = parent;
            Start = DateTime.Now;
            Stopwatch = new Stopwatch();
            Stopwatch.Start();

            DiagnosticContext diagnosticContext = context ?? new DiagnosticContextBasic();
            diagnosticContext.TimeMeasurementIdentity = this.Identity;
            ContextWrapper = new DiagnosticContextWrapper
            {
                Context = diagnosticContext,
                TimeMeasurement = this
            };
        }
    }
}
