/*
 * Pairs a SharedDevice with a flag telling whether it is active; the parameterless constructor
 * leaves Device null.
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
