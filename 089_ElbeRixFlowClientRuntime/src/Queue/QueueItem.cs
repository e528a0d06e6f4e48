/*
 * Defines the base for queued steps and the result of running one. A QueueItem gets a random
 * string Identifier when constructed and derives its Status from a completed flag and LastError.
 * Server work, timestamp and text are left to subclasses. Help support is off by default, with
 * methods that do nothing and that subclasses can override. BecomeHistoricalOrNull snapshots an
 * item as a HistoricalQueueItem.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Strings;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Runtime.Queue
{
    /// <summary>
    /// Pairs whether one item ran successfully with whether the caller should keep processing;
    /// QueueBucket.Execute reads both.
    /// </summary>
    public class QueueExecuteStatus
    {
        public QueueExecuteStatus(bool success, bool shouldContinue)
        {
            Success = success;
            ShouldContinue = shouldContinue;
        }

        public bool Success { get; }
        public bool ShouldContinue { get; }
    }

    public abstract class QueueItem : IPendingWorkflowActionPart
    {
        private bool _completed = false;

        /// <summary>
        /// A new GUID per instance; the unpacking constructors shown never set it, so a restored
        /// item gets a new identifier.
        /// </summary>
        public string Identifier { get; } = Guid.NewGuid().ToString();
        public abstract Guid ProcessIdentity { get; }
        public string LastError { get; set; }
        public abstract string PerformanceMeasurementKey { get; }

        public abstract Task Execute(RuntimeSession session, ServerErrorTranslationBus<IRuntimeServer<Guid>> bus, IPackingKit kit, TimeMeasurement measurement);
        public abstract DateTime Timestamp { get; }
        public abstract SharedMultilanguageString Text { get; }

        public virtual bool ShowInOverview => false;

        /// <summary>
        /// Completion wins over an error, so a leftover LastError no longer shows after
        /// MakeCompleted; an empty LastError counts as no error.
        /// </summary>
        public virtual PendingWorkflowActionPartStatus Status
        {
            get
            {
                if (_completed)
                    return PendingWorkflowActionPartStatus.Done;
                else if (!string.IsNullOrEmpty(LastError))
                    return PendingWorkflowActionPartStatus.Error;
                else
                    return PendingWorkflowActionPartStatus.Waiting;
            }
        }

        public void MakeCompleted()
        {
            _completed = true;
        }

        /// <summary>
        /// Falls back to NoTransactionName, or to an empty string when translations is null, if
        /// Text is null or has no translation for the language.
        /// </summary>
        public string GetOverviewText(string languageCode, ElbeRix.Flow.Strings.Translations translations)
        {
            var defaultName = string.Empty;
            if (translations != null) 
            {
                defaultName = translations.NoTransactionName;
            }
            return Text?.GetTranslationOrNull(languageCode) ?? defaultName;
        }

        public virtual bool CanAskForHelp => false;
        public virtual Task<string> AskForHelp(
            RuntimeSession session,
            string comment,
            string errorMessage,
            string instanceName,
            string transactionName)
        {
            return Task.FromResult(string.Empty);
        }

        public virtual Task DeleteHelp(RuntimeSession session)
        {
            return Task.CompletedTask;
        }

        public virtual Guid GetHandoverId() => Guid.Empty;

        /// <summary>
        /// Copies process identity, text and timestamp into a new historical item, which then
        /// always reports Done.
        /// </summary>
        public HistoricalQueueItem BecomeHistoricalOrNull()
        {
            return new HistoricalQueueItem(ProcessIdentity, Text, Timestamp);
        }
    }
}
