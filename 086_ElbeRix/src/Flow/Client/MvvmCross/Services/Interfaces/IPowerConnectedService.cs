/*
 * Reports whether the device currently has power connected.
 */
namespace ElbeRix.Flow.Client.MvvmCross.Services.Interfaces
{
    public interface IPowerConnectedService
    {
        bool IsPowerConnected();
    }
}
