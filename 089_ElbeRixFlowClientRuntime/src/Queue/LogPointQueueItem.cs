/*
 * Holds a queue step that registers a log point with the runtime server for one workflow. Execute
 * sends the session's SittingKey, the workflow identity and the log point through the
 * error-translation bus, timed by the given measurement. The key REGISTER_LOGPOINT labels that
 * measurement. The item's timestamp comes from the log point itself rather than from when it was
 * queued. Packing keeps the process identity, workflow identity and log point but not the text.
 */
using ElbeRix.Flow.Client.Runtime.Queue.Packed;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Runtime.Queue
{
    public class LogPointQueueItem : QueueItem, ICanBePacked, ITypeConvertable
    {
        private readonly Guid processIdentity;
        private readonly Guid workflowIdentity;
        private readonly SharedLogPoint logpoint;

        public LogPointQueueItem(Guid processIdentity, Guid workflowIdentity, SharedLogPoint logpoint, SharedMultilanguageString text)
        {
            this.processIdentity = processIdentity;
            this.workflowIdentity = workflowIdentity;
            this.logpoint = logpoint;
            this.Text = text;
        }

        public override SharedMultilanguageString Text { get; }
        /// <summary>
        /// Read from the log point on each access.
        /// </summary>
        public override DateTime Timestamp => logpoint.TimeStamp;

        public override string PerformanceMeasurementKey => "REGISTER_LOGPOINT";

        public override Guid ProcessIdentity => processIdentity;

        public SharedLogPoint LogPoint => logpoint;

        public Guid WorkflowIdentity => workflowIdentity;

        public override async Task Execute(RuntimeSession session, ServerErrorTranslationBus<IRuntimeServer<Guid>> bus, IPackingKit kit, TimeMeasurement measurement)
        {
            // The m argument supplied by the bus is unused, and any result of RegisterLogPoint is
            // discarded.
            await bus.CallAsync(async (server, m) => await server.RegisterLogPoint(session.SittingKey, workflowIdentity, logpoint), measurement);
        }

        #region PackingHelpers

        /// <summary>
        /// Text is left out, so a restored item cannot show the text it was created with.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedLogPointQueueItem
            {
                ProcessIdentity = ProcessIdentity,
                WorkflowIdentity = WorkflowIdentity,
                LogPoint = logpoint
            };
        }

        public LogPointQueueItem(PackedLogPointQueueItem packed, PackingContext context)
        {
            processIdentity = packed.ProcessIdentity;
            workflowIdentity = packed.WorkflowIdentity;
            logpoint = packed.LogPoint;
            // Because the text was not packed, it is replaced by a new empty
            // SharedMultilanguageString.
            Text = new SharedMultilanguageString();
        }

        #endregion
    }
}
