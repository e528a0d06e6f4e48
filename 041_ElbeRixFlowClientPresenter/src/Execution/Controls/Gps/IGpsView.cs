/*
 * Initialize takes prompt, text, location and busy state; UpdateLocation and UpdateBusyness
 * refresh those parts later, and Started receives an IGpsService and returns a Task.
 */
using ElbeRix.Flow.Client.Presenter.Shared.Gps;
using ElbeRix.Framework.Util;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Gps
{
    public interface IGpsView
    {
        void Initialize(string prompt, string text, IMaybe<GpsLocation> location, bool busy);
        void UpdateLocation(IMaybe<GpsLocation> location, string text);
        void UpdateBusyness(bool busy);
        Task Started(IGpsService service);
    }
}
