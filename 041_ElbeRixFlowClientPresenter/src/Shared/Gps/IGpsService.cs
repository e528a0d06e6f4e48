/*
 * Gets a GPS location within a given timeout, as an IMaybe.
 */
using System.Threading.Tasks;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared.Gps
{
    public interface IGpsService
    {
        Task<IMaybe<GpsLocation>> GetGpsLocation(int timeout);
    }
}
