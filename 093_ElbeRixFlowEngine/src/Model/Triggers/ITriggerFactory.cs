/*
 * Creates triggers that yield DateTime ticks at a period, byte arrays from a Btle service
 * characteristic, or scanner strings.
 */
using System;

namespace ElbeRix.Flow.Engine.Model.Triggers
{
    public interface ITriggerFactory
    {
        ITrigger<DateTime> CreateTimerTrigger(TimeSpan period);
        ITrigger<Byte[]> CreateBtleTrigger(Guid serviceUuid, Guid characteristicUuid);
        ITrigger<string> CreateScannerTrigger();
    }
}
