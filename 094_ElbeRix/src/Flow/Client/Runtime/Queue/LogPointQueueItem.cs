/*
 * Queues the registration of a log point with the server. Execute sends the workflow identity and
 * the log point under the session's sitting key. The process identity is kept for the queue and
 * for packing but is not part of the call. Pack and the packed constructor carry all three values
 * across.
 */
using System;
using ElbeRix.Flow.Client.Runtime.Queue.Packed;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Client.Runtime.Queue
{
    class LogPointQueueItem : QueueItem, ICanBePacked
    {
        private readonly Guid processIdentity;
        private readonly Guid workflowIdentity;
        private readonly SharedLogPoint logpoint;

        public LogPointQueueItem(Guid processIdentity, Guid workflowIdentity, SharedLogPoint logpoint)
        {
            this.processIdentity = processIdentity;
            this.workflowIdentity = workflowIdentity;
            this.logpoint = logpoint;
        }
        public override string PerformanceMeasurementKey
        {
            get { return "REGISTER_LOGPOINT"; }
        }

        public override Guid ProcessIdentity
        {
            get { return processIdentity; }
        }

        public Guid WorkflowIdentity
        {
            get { return workflowIdentity; }
        }

        /// <summary>
        /// Passes false as a third argument to bus.Call, where the handover item's call passes only
        /// the delegate and the measurement.
        /// </summary>
        public override void Execute(RuntimeSession session, ServerErrorTranslationBus<IRuntimeServer<Guid>> bus, IPackingKit kit, TimeMeasurement measurement)
        {
            bus.Call((server, m) => server.RegisterLogPoint(session.SittingKey, workflowIdentity, logpoint, m), measurement, false);
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedLogPointQueueItem()
                       {
                           ProcessIdentity = ProcessIdentity,
                           WorkflowIdentity = WorkflowIdentity,
                           LogPoint = logpoint
                       };
        }

        /// <summary>
        /// Restores the three fields directly from the packed values, the reverse of Pack.
        /// </summary>
        public LogPointQueueItem(PackedLogPointQueueItem packed, PackingContext context)
        {
            processIdentity = packed.ProcessIdentity;
            workflowIdentity = packed.WorkflowIdentity;
            logpoint = packed.LogPoint;
        }
    }


}
