/*
 * Queue item that asks the runtime server to start a process, given its identity and workflow
 * version, under the session's SittingKey. It packs into a PackedStartProcessQueueItem and is
 * rebuilt from one. LastError is carried across, so a queued failure message survives packing and
 * unpacking.
 */
using System;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Runtime;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Client.Runtime.Queue.Packed;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.Entities;
using ElbeRix.Flow.Communication.Interfaces;

namespace ElbeRix.Flow.Client.Runtime.Queue
{
    class StartProcessQueueItem : QueueItem, ICanBePacked
    {
        private readonly Guid processIdentity;
        private readonly Guid workflowVersion;

        public StartProcessQueueItem(Guid processIdentity, Guid workflowVersion)
        {
            this.processIdentity = processIdentity;
            this.workflowVersion = workflowVersion;
        }

        public override Guid ProcessIdentity
        {
            get { return processIdentity; }
        }

        public override string PerformanceMeasurementKey
        {
            get { return "START_PROCESS"; }
        }

        public override void Execute(RuntimeSession session, ServerErrorTranslationBus<IRuntimeServer<Guid>> bus, IPackingKit kit, TimeMeasurement measurement)
        {
            // The call goes through the error translation bus, and the measurement is passed both
            // to the server method and to the bus.
            bus.Call(server => server.StartProcess(session.SittingKey, workflowVersion, processIdentity, measurement), measurement);
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedStartProcessQueueItem()
            {
                ProcessIdentity = processIdentity,
                WorkflowVersion = workflowVersion,
                LastError = LastError
            };
        }

        /// <summary>
        /// Relies on the conversion from PackedString to Guid; Pack wrote these packed values from
        /// Guids.
        /// </summary>
        public StartProcessQueueItem(PackedStartProcessQueueItem packed, PackingContext packingContext) 
            : this((Guid)packed.ProcessIdentity, (Guid)packed.WorkflowVersion)
        {
            LastError = packed.LastError;
        }
    }
}
