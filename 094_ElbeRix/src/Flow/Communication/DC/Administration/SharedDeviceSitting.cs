/*
 * Pairs a SharedDevice with a flag saying whether that pairing is active; the device is held by
 * reference.
 */
namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedDeviceSitting
    {
        public SharedDeviceSitting() { }
        public SharedDeviceSitting(SharedDevice device, bool isActive)
        {
            Device = device;
            IsActive = isActive;
        }

        public bool IsActive { get; set; }
        public SharedDevice Device { get; set; }
    }
}
