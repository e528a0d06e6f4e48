/*
 * Internal callback that receives the previously used server connection clicked in a history list.
 */
using ElbeRix.Flow.Client.Presenter.Unconnected;

#nullable enable

namespace ElbeRix.Flow.Client.Android.NG.Unconnected
{
    internal interface IServerHistoryClickListener
    {
        void RecentServerClicked(HistoricalFlowServerConnection historicalServer);
    }
}
