/*
 * A queue item that, when executed, calls StartProcess on the runtime server with the session's
 * sitting key, its workflow version and its process identity, and that converts to and from
 * PackedStartProcessQueueItem.
 */
using ElbeRix.Flow.Client.Runtime.Queue.Packed;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Engine;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Runtime.Queue
{
    public class StartProcessQueueItem : QueueItem, ICanBePacked, ITypeConvertable
    {
        private readonly Guid processIdentity;
        private readonly Guid workflowVersion;
        private readonly DateTime timestamp;

        public StartProcessQueueItem(Guid processIdentity, Guid workflowVersion, DateTime timestamp, SharedMultilanguageString text) 
        {
            this.processIdentity = processIdentity;
            this.workflowVersion = workflowVersion;
            this.timestamp = timestamp;

            Text = text;
        }

        public override SharedMultilanguageString Text { get; }

        public override DateTime Timestamp => timestamp;

        public override Guid ProcessIdentity => processIdentity;

        public Guid WorkflowVersion => workflowVersion;

        public override string PerformanceMeasurementKey => "START_PROCESS";

        public override async Task Execute(RuntimeSession session, ServerErrorTranslationBus<IRuntimeServer<Guid>> bus, IPackingKit kit, TimeMeasurement measurement)
        {
            // The call goes through the server error translation bus, which receives the caller's
            // measurement.
            await bus.CallAsync<string>(async (IRuntimeServer<Guid> server, TimeMeasurement measure) => 
                await server.StartProcess(session.SittingKey, workflowVersion, processIdentity), measurement);
        }

        /// <summary>
        /// Only the two identities and LastError are packed; timestamp and text are not part of the
        /// packed form.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedStartProcessQueueItem
            {
                ProcessIdentity = processIdentity,
                WorkflowVersion = workflowVersion,
                LastError = LastError,
            };
        }

        /// <summary>
        /// Items rebuilt from the packed form get DateTime.MinValue as timestamp and an empty text,
        /// since the packed form carries neither.
        /// </summary>
        public StartProcessQueueItem(PackedStartProcessQueueItem packed, PackingContext packingContext) 
            : this(packed.ProcessIdentity, packed.WorkflowVersion,  DateTime.MinValue, text: new SharedMultilanguageString())
        {
            LastError = packed.LastError;
        }
    }
}
