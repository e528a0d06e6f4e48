/*
 * Represents, as a queue entry, the fact that a handover has finished, so it can be delivered to
 * the server later. Execute sends the handover identity and finish time to FinishHandoverExecution
 * under the session's sitting key, going through the bus with the given measurement. Pack and the
 * second constructor convert the item to and from PackedFinishHandoverQueueItem. The text is not
 * packed, so an unpacked item carries an empty SharedMultilanguageString.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Runtime.Queue.Packed;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Client.Runtime.Queue
{
  public class FinishHandoverQueueItem : QueueItem, ICanBePacked, ITypeConvertable
  {
    /// <summary>
    /// Not tied to a process: the identity reported is always Guid.Empty.
    /// </summary>
    public override Guid ProcessIdentity => Guid.Empty;

    public Guid HandoverIdentity { get; set; }

    public DateTime Finished { get; set; }

    public FinishHandoverQueueItem(Guid handoverIdentity, SharedMultilanguageString text)
    {
      HandoverIdentity = handoverIdentity;
      // Local time of creation, which is also what Timestamp reports.
      Finished = DateTime.Now;
      Text = text;
    }

    public override string PerformanceMeasurementKey => "FINISH_HANDOVER_EXECUTION";

    public override SharedMultilanguageString Text { get; }

    public override DateTime Timestamp => Finished;

    public override Task Execute(RuntimeSession session,
                                 ServerErrorTranslationBus<IRuntimeServer<Guid>> bus,
                                 IPackingKit kit,
                                 TimeMeasurement measurement)
    {
      return bus.CallAsync(async (server, m) => await server.FinishHandoverExecution(session.SittingKey,
                                                                                      new SharedHandoverFinished
                                                                                      {
                                                                                        HandoverIdentity = HandoverIdentity,
                                                                                        Finished =
                                                                                          Finished
                                                                                      }),
                           measurement);
    }


    public PackingContainer Pack(PackingContext packingContext)
    {
      // Finished is stored as a string in the invariant culture's default format, and the
      // unpacking constructor parses it with the same culture.
      return new PackedFinishHandoverQueueItem
      {
        HandoverIdentity = HandoverIdentity,
        Finished = Finished.ToString(CultureInfo.InvariantCulture)
      };
    }

    public FinishHandoverQueueItem(PackedFinishHandoverQueueItem packed, PackingContext context)
    {
      // A null packed time leaves Finished at default(DateTime), which is DateTime.MinValue.
      if (packed.Finished != null)
      {
        Finished = DateTime.Parse(packed.Finished, CultureInfo.InvariantCulture);
      }

      HandoverIdentity = packed.HandoverIdentity;
      Text = new SharedMultilanguageString();
    }
  }
}
