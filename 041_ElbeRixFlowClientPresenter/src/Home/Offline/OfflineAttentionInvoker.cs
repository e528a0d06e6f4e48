/*
 * Asks the home view querist for an optional offline attention and passes that maybe to the view
 * as it is, so the view is called even when there is nothing to show.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Home.Offline
{
    public class OfflineAttentionInvoker : IOfflineAttentionInvoker
    {
        private readonly IHomeViewQuerist _homeViewQuerist;

        public OfflineAttentionInvoker(IHomeViewQuerist homeViewQuerist)
        {
            _homeViewQuerist = homeViewQuerist;
        }

        public void InvokeAttention(IHomeView view)
        {
            IMaybe<OfflineAttention> attention = _homeViewQuerist.OfflineAttentionMessage();
            view.RaiseAttentionForOfflineData(attention);
        }
    }
}
