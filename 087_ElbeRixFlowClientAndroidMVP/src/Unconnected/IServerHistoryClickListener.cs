/*
 * Internal callback receiving the recent server connection the user clicked.
 */
using ElbeRix.Flow.Client.Presenter.Unconnected;

namespace ElbeRix.Flow.Client.Android.MVP.Unconnected
{
    internal interface IServerHistoryClickListener
    {
        void RecentServerClicked(HistoricalFlowServerConnection historicalServer);
    }
}
