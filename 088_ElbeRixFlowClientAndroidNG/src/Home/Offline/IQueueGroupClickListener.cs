/*
 * Callback that receives the QueueGroup clicked on the offline screen.
 */
using ElbeRix.Flow.Client.Presenter.Home.Offline;

#nullable enable

namespace ElbeRix.Flow.Client.Android.NG.Home.Offline
{
    public interface IQueueGroupClickListener
    {
        void OnQueueGroupClicked(QueueGroup queueGroup);
    }
}
