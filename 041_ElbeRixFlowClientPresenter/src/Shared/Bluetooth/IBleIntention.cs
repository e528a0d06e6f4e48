/*
 * Starts delivering byte arrays from a service characteristic to onNext, stops, and reports
 * whether running.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.Shared.Bluetooth
{
    public interface IBleIntention
    {
        void Start(ServiceId serviceId, CharacteristicId characteristicId, Action<byte[]> onNext);
        void Stop();

        bool IsRunning();
    }
}
