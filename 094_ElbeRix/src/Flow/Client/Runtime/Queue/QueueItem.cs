/*
 * Base for items queued against the runtime server. Each subclass supplies a process identity, a
 * performance measurement key and the Execute call. Overview text, help requests, handover lookup
 * and history conversion default to empty, false or null results.
 */
using System;
using ElbeRix.Flow.Client.Runtime.Prepared;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Strings;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Client.Runtime.Queue
{
	public abstract class QueueItem : IPendingWorkflowActionPart
	{
		public abstract Guid ProcessIdentity { get; }
		public string LastError { get; set; }
		public virtual bool ShowInOverview { get { return false; } }
		public abstract string PerformanceMeasurementKey { get; }
		
		public virtual PendingWorkflowActionPartStatus Status
		{
			get
			{
				// Status comes from LastError alone: null or empty gives Ok, and any text gives
				// Error.
				return string.IsNullOrEmpty(LastError) ? PendingWorkflowActionPartStatus.Ok : PendingWorkflowActionPartStatus.Error;
			}
		}

		public virtual string GetOverviewText(string languageCode, Translations translations)
		{
			return "";
		}

		public abstract void Execute(RuntimeSession session, ServerErrorTranslationBus<IRuntimeServer<Guid>> bus, IPackingKit kit, TimeMeasurement measurement);

		public virtual bool CanAskForHelp
		{
			get
			{
				return false;
			}
		}

		public virtual string AskForHelp(RuntimeSession session, string comment, string errorMessage, string instanceName, string transactionName)
		{
			return "";
		}

		public virtual void DeleteHelp(RuntimeSession session)
		{
		}

		public virtual Guid GetHandoverId()
		{
			return Guid.Empty;
		}

		/// <summary>
		/// Null means the item leaves no history entry; subclasses override this to supply one.
		/// </summary>
		public virtual HistoricalQueueItem BecomeHistoricalOrNull()
		{
			return null;
		}
	}
}
