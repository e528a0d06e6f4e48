/*
 * Queues the handover of a workflow execution to the server without holding the execution itself
 * in the queue entry. The constructor saves the full execution through a treasurer under its
 * execution identity and keeps only identities, titles and flags. ReadExecution reopens that saved
 * text and unpacks it when help is requested or deleted and when the item executes. Execute
 * uploads the execution's treasures, then sends the saved execution text and any credentials to
 * the server. Pack and the packed constructor round-trip the item, reading either an
 * identities-only layout or one that embeds the whole execution.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Client.Runtime.Queue.Packed;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;
using ElbeRix.Flow.Engine.Runtime.Packed;
using ElbeRix.Flow.Strings;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Client.Runtime.Queue
{
    public class HandoverQueueItem : QueueItem, ICanBePacked
    {

        /// <summary>
        /// Task name used for the overview text and for the historical item; while it is null,
        /// ShowInOverview is false.
        /// </summary>
        private SharedMultilanguageString multilanguageTaskName;
        private Guid processIdentity;

        #region Constructors

        /// <summary>
        /// Copies identities and names out of the execution, then saves the packed execution
        /// through the treasurer under ExecutionIdentity. ReadExecution and Execute later open the
        /// saved text by that same key.
        /// </summary>
        public HandoverQueueItem(DeliverableWorkflowExecution execution, bool alreadyTaken, ITreasurer treasurer, IPackingKit packingKit)
        {
            AlreadyTaken = alreadyTaken;
            ExecutionGroupKey = execution.ExecutionGroupkey;
            processIdentity = execution.ProcessIdentity;
            ExecutionIdentity = execution.ExecutionIdentity;
            Title = execution.Title;
            multilanguageTaskName = execution.GetMultilanguageTaskName();
            HandoverIdentity = execution.HandoverIdentity;
            treasurer.SaveTreasure(s => packingKit.PackAndWrite(execution, s), execution.ExecutionIdentity);

        }

        public override bool CanAskForHelp
        {
            get { return true; }
        }

        /// <summary>
        /// Reloads the saved execution and passes it, with the caller's texts, to the session. The
        /// returned string is the topic the session produces.
        /// </summary>
        public override String AskForHelp(RuntimeSession session, string comment, string errorMessage, string instanceName, string transactionName)
        {
            var execution = ReadExecution(session);
            var topic = session.RequestHelp(execution, comment, errorMessage, instanceName, transactionName);
            return topic;
        }

        /// <summary>
        /// Reloads the saved execution so that the session can remove the help request tied to it.
        /// </summary>
        public override void DeleteHelp(RuntimeSession session)
        {
            var execution = ReadExecution(session);
            session.DeleteHelp(execution);
        }

        public override Guid GetHandoverId()
        {
            return HandoverIdentity;
        }

        /// <summary>
        /// Set by whichever constructor runs, packed unchanged, and sent to the server as
        /// AlreadyStartedLocally.
        /// </summary>
        protected bool AlreadyTaken { get; set; }

        #endregion

        public override bool ShowInOverview { get { return multilanguageTaskName != null; } }

        /// <summary>
        /// Uses the task name's translation for languageCode. When no translation comes back, it
        /// falls back to translations.NoTransactionName, or to an empty string when translations is
        /// null.
        /// </summary>
        public override string GetOverviewText(string languageCode, Translations translations)
        {
            var noName = string.Empty;

            if (translations != null)
                noName = translations.NoTransactionName;

            return multilanguageTaskName.Maybe(txn => txn.GetTranslationOrNull(languageCode)) ?? noName;
        }

        public override string PerformanceMeasurementKey
        {
            get { return "HANDOVER_EXECUTION"; }
        }

        /// <summary>
        /// Null when the execution belongs to no group; Pack then stores null for it.
        /// </summary>
        public Guid? ExecutionGroupKey { get; private set; }

        public override Guid ProcessIdentity
        {
            get { return processIdentity; }
        }

        public Guid ExecutionIdentity { get; private set; }

        public Guid HandoverIdentity { get; private set; }

        public SharedMultilanguageString Title { get; private set; }

        /// <summary>
        /// Describes this queued handover as a locally created parallel track, titled in the
        /// requested language and keyed by ExecutionIdentity.
        /// </summary>
        public ParallelTrackInfo ToTrackInfo(string languageCode)
        {
            return new ParallelTrackInfo(Title.GetTranslationOrNull(languageCode), ParallelTrackInfo.ParallelTrackStatus.CreatedLocally, null, null, ExecutionIdentity);
        }

        /// <summary>
        /// Rebuilds the execution from the text saved under ExecutionIdentity. The treasurer, the
        /// SQLite platform when present, the session as workflow supplier and the packing kit are
        /// pushed onto the context before Unpack, so the unpacking can reach them.
        /// </summary>
        private DeliverableWorkflowExecution ReadExecution(RuntimeSession session)
        {
            var treasurer = session.StorageManager.CreateTreasurer(ExecutionIdentity, ProcessIdentity);

            var text = treasurer.OpenTreasureAsString(ExecutionIdentity);

            var container = PackedContent<DeliverableWorkflowExecution>.Create(text);

            var packingContext = session.PackingKit.CreatePackingContext();

            packingContext.Push(treasurer);

            packingContext.PushIfNotNull(session.SessionContext.SQLitePlatform);

            packingContext.Push<IWorkflowSupplier>(session);

            packingContext.Push(session.PackingKit);

            var execution = container.Unpack(packingContext);

            return execution;
        }

        /// <summary>
        /// Every treasure found in the execution's trinkets is uploaded and recorded in the vault
        /// before HandoverExecution is called.
        /// </summary>
        public override void Execute(RuntimeSession session, ServerErrorTranslationBus<IRuntimeServer<Guid>> bus, IPackingKit kit, TimeMeasurement measurement)
        {
            var execution = ReadExecution(session);

            var vault = session.GetVault(execution.ExecutionIdentity, execution.ProcessIdentity);
            foreach (var treasure in from t in execution.Trinkets.AsTrinketEnumerable()
                              let treasures = t.FindTreasures()
                              from treasure in treasures
                              select treasure)
            {
                session.UploadTreasureAndUpdateVault(treasure.Identity, execution.ProcessIdentity, vault);
            }

            // Credentials are attached only when the handover step targets a machine; otherwise an
            // empty list is sent.
            List<SharedExternalCredential> credentials = new List<SharedExternalCredential>();
            if (execution.HandoverStepInstance.HandoverStep.HandoverToMachine)
                credentials.AddRange(session.FlowSession.ExternalCredentials);
            // The handover carries the execution text as the treasurer stored it, read again here,
            // not a repack of the local execution variable.
            bus.Call(
                (server, measure) =>
                    server.HandoverExecution(session.SittingKey, execution.ProcessIdentity,
                                             new SharedHandover()
                                                 {
                                                     DeliverableExecution = PackedContent<DeliverableWorkflowExecution>.Create(session.StorageManager.CreateTreasurer(ExecutionIdentity, ProcessIdentity).OpenTreasureAsString(ExecutionIdentity)),
                                                     AdditionalCredentials = credentials,
                                                     AlreadyStartedLocally=AlreadyTaken
                                                 }, measure),
                measurement);
        }

        #region ICanBePacked Members

        /// <summary>
        /// Writes the identities-only layout: ExecutionIdentity is filled and Execution stays
        /// unset, so the packed constructor takes its second branch when reading this back. A null
        /// group key is stored as null, and a set key is stored in packed string form.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext)
        {
            var packed = new PackedHandoverQueueItem()
                             {
                                 LastError = LastError,
                                 AlreadyTaken = AlreadyTaken,
                                 ExecutionGroupKey = ExecutionGroupKey.HasValue ? (PackedString)ExecutionGroupKey.Value : null,
                                 ExecutionIdentity = ExecutionIdentity,
                                 ProcessIdentity = ProcessIdentity,
                                 HandoverIdentity = HandoverIdentity,
                                 Title = Title,
                                 MultilanguageTaskName = multilanguageTaskName
                             };
            return packed;
        }

        /// <summary>
        /// Replaces this item with a done entry that keeps the process identity and the task name.
        /// </summary>
        public override HistoricalQueueItem BecomeHistoricalOrNull()
        {
            return new HistoricalQueueItem(ProcessIdentity, multilanguageTaskName);
        }

        /// <summary>
        /// Restores an item from either packed layout. With no execution identity, the whole
        /// execution is embedded. Its identities select a treasurer from the RuntimeSession that
        /// must be on the context, the execution is unpacked with that treasurer, and the fields
        /// are copied from it.
        /// </summary>
        public HandoverQueueItem(PackedHandoverQueueItem packed, PackingContext context)
        {

            if (packed.ExecutionIdentity == null || string.IsNullOrEmpty(packed.ExecutionIdentity.Value))
            {
                var execution = (PackedDeliverableWorkflowExecution)packed.Execution;
                var treasurer = context.Peek<RuntimeSession>().StorageManager.CreateTreasurer(execution.ExecutionIdentity, execution.ProcessIdentity);
                var deilverable = packed.Execution.Unpack<DeliverableWorkflowExecution, ITreasurer>(context, treasurer);
                ExecutionGroupKey = deilverable.ExecutionGroupkey;
                ExecutionIdentity = deilverable.ExecutionIdentity;
                HandoverIdentity = deilverable.HandoverIdentity;
                processIdentity = deilverable.ProcessIdentity;
                Title = deilverable.Title;
                multilanguageTaskName = deilverable.GetMultilanguageTaskName();

            }
            else
            {
                // In the identities-only layout, the group key stays empty when none was packed.
                ExecutionGroupKey = packed.ExecutionGroupKey == null ? (Guid?)null : (Guid)packed.ExecutionGroupKey;
                ExecutionIdentity = packed.ExecutionIdentity;
                processIdentity = packed.ProcessIdentity;
                HandoverIdentity = packed.HandoverIdentity;
                Title = (SharedMultilanguageString)packed.Title;
                multilanguageTaskName = (SharedMultilanguageString)packed.MultilanguageTaskName;
            }
            // Both layouts restore the last error and the taken flag from the packed fields.
            LastError = packed.LastError;
            AlreadyTaken = packed.AlreadyTaken;
        }
        #endregion
    }
}
