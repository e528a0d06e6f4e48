/*
 * Callback receiving the offline queue group the user clicked.
 */
using ElbeRix.Flow.Client.Presenter.Home.Offline;

namespace ElbeRix.Flow.Client.Android.MVP.Home.Offline
{
    public interface IQueueGroupClickListener
    {
        void OnQueueGroupClicked(QueueGroup queueGroup);
    }
}
