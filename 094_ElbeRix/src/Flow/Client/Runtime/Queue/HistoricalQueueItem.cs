/*
 * Represents a queue entry that is already done. Status always reports Done, Execute does nothing
 * and ShowInOverview is always true, so the item carries only a process identity and a display
 * text. Pack keeps those two values and the packed constructor reads them back.
 */
using System;
using ElbeRix.Flow.Client.Runtime.Queue.Packed;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Strings;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Extensions;

namespace ElbeRix.Flow.Client.Runtime.Queue
{
    public class HistoricalQueueItem : QueueItem, ICanBePacked
    {
        private readonly Guid _processIdentity;
        private readonly SharedMultilanguageString _text;

        public HistoricalQueueItem(Guid processIdentity, SharedMultilanguageString text)
        {
            _processIdentity = processIdentity;
            _text = text;
        }
        public override PendingWorkflowActionPartStatus Status
        {
            get { return PendingWorkflowActionPartStatus.Done; }
        }

        public override Guid ProcessIdentity
        {
            get { return _processIdentity; }
        }

        public override string PerformanceMeasurementKey
        {
            // Empty key, matching an Execute with no body.
            get { return string.Empty; }
        }

        public override void Execute(RuntimeSession session, ServerErrorTranslationBus<IRuntimeServer<Guid>> bus, IPackingKit kit, TimeMeasurement measurement)
        {

        }

        /// <summary>
        /// Returns the text's translation for languageCode, else translations.NoTransactionName,
        /// else an empty string when translations is null.
        /// </summary>
        public override string GetOverviewText(string languageCode, Translations translations)
        {
            var noName = string.Empty;

            if (translations != null)
            {
                noName = translations.NoTransactionName;
            }

            return _text.Maybe(txn => txn.GetTranslationOrNull(languageCode)) ?? noName;
        }

        public override bool ShowInOverview
        {
            get { return true; }
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedHistoricalQueueItem()
                       {
                           ProcessIdentity = ProcessIdentity,
                           Text = _text
                       };
        }

        /// <summary>
        /// Takes the text out of its packed wrapper through Thing before chaining to the main
        /// constructor.
        /// </summary>
        public HistoricalQueueItem(PackedHistoricalQueueItem packed, PackingContext context) :
            this(packed.ProcessIdentity, packed.Text.Thing) { }
    }
}
