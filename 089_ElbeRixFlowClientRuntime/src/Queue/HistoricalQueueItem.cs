/*
 * Holds a queue step that has already finished. It keeps the process identity, text and timestamp
 * of a completed item and always reports Done. It shows in the overview, and its Execute does
 * nothing. QueueBucket adds these to its completed list after a successful run and packs them with
 * the pending items.
 */
using ElbeRix.Flow.Client.Runtime.Queue.Packed;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Runtime.Queue
{
    public class HistoricalQueueItem : QueueItem, ICanBePacked, ITypeConvertable
    {
        private readonly Guid _processIdentity;
        private readonly SharedMultilanguageString _text;
        private readonly DateTime _timestamp;

        public HistoricalQueueItem(Guid processIdentity, SharedMultilanguageString text, DateTime timestamp)
            : base()
        {
            _processIdentity = processIdentity;
            _text = text;
            _timestamp = timestamp;
        }

        public override DateTime Timestamp
        {
            get { return _timestamp; }
        }

        /// <summary>
        /// Fixed to Done instead of the base rule, so it never reports Error or Waiting, even
        /// though LastError is inherited and settable.
        /// </summary>
        public override PendingWorkflowActionPartStatus Status => PendingWorkflowActionPartStatus.Done;

        public override Guid ProcessIdentity
        {
            get { return _processIdentity; }
        }

        public override SharedMultilanguageString Text
        {
            get { return _text; }
        }

        /// <summary>
        /// Empty, since Execute makes no call that could be measured.
        /// </summary>
        public override string PerformanceMeasurementKey { get { return string.Empty; } }

        public override Task Execute(RuntimeSession session, ServerErrorTranslationBus<IRuntimeServer<Guid>> bus, IPackingKit kit, TimeMeasurement measurement)
        {
            // Completes at once without touching the session, bus, kit or measurement.
            return Task.CompletedTask;
        }

        public override bool ShowInOverview => true;

        #region PackingHelpers

        /// <summary>
        /// Only the process identity and text are written; the timestamp is not packed.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedHistoricalQueueItem
            {
                ProcessIdentity = ProcessIdentity,
                Text = _text
            };
        }

        /// <summary>
        /// Restores through the main constructor, taking the text from packed.Text.Thing; the
        /// timestamp becomes DateTime.MinValue because Pack stores none.
        /// </summary>
        public HistoricalQueueItem(PackedHistoricalQueueItem packed, PackingContext context)
            : this(packed.ProcessIdentity, packed.Text.Thing, DateTime.MinValue)
        {}

        #endregion
    }
}
