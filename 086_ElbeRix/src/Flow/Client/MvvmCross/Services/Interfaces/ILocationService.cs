/*
 * Declares the same single member as the Core location service, again in this namespace.
 */
using System.Threading.Tasks;
using Cirrious.MvvmCross.Plugins.Location;

namespace ElbeRix.Flow.Client.MvvmCross.Services.Interfaces
{
    public interface ILocationService
    {
        Task<MvxGeoLocation> GetCurrentLocationOrNull(int timeoutMilliseconds);
    }
}
