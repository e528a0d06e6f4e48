/*
 * Sets a GPS control's location as an IMaybe of GpsLocation.
 */
using ElbeRix.Flow.Client.Presenter.Shared.Gps;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Gps
{
    public interface IGpsMutator
    {
        void SetValue(IMaybe<GpsLocation> location);
    }
}
