/*
 * A queued request that tells the runtime server a handover has finished. It carries the handover
 * identity and the finish time, and it can be packed for storage and rebuilt from its packed form.
 */
using System;
using ElbeRix.Flow.Client.Runtime.Queue.Packed;
using ElbeRix.Flow.Client.Runtime.Prepared;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Strings;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Client.Runtime.Queue
{
	internal class FinishHandoverQueueItem : QueueItem, ICanBePacked
	{
		public override Guid ProcessIdentity { get { return Guid.Empty; } }
		public Guid HandoverIdentity { get; set; }
		public DateTime Finished { get; set; }

		public override string PerformanceMeasurementKey
		{
			get { return "FINISH_HANDOVER_EXECUTION"; }
		}

		public FinishHandoverQueueItem(Guid handoverIdentity)
		{
			HandoverIdentity = handoverIdentity;
			// The server receives the local time at which the item was created, not the time it
			// runs, even if the item waits in the queue.
			Finished = DateTime.Now;
		}

		public override void Execute(RuntimeSession session, ServerErrorTranslationBus<IRuntimeServer<Guid>> bus, IPackingKit kit, TimeMeasurement measurement)
		{
			bus.Call(
				(server, m) => server.FinishHandoverExecution(
					session.SittingKey,
					new SharedHandoverFinished()
					{
						HandoverIdentity = HandoverIdentity,
						Finished = Finished
					},
					m), measurement);
		}

		public PackingContainer Pack(PackingContext packingContext)
		{
			return new PackedFinishHandoverQueueItem()
			{
				HandoverIdentity = (PackedString)HandoverIdentity,
				Finished = (PackedString)Finished.ToString(System.Globalization.CultureInfo.InvariantCulture)
			};
		}

		public FinishHandoverQueueItem(PackedFinishHandoverQueueItem packed, PackingContext context)
		{
			// If no finish time was packed, Finished keeps the default DateTime value.
			if (packed.Finished != null)
				Finished = DateTime.Parse((string)packed.Finished, System.Globalization.CultureInfo.InvariantCulture);
			HandoverIdentity = (Guid)packed.HandoverIdentity;
		}
	}
}
