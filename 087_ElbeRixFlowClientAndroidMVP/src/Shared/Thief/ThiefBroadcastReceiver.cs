/*
 * Receives the show-thief broadcast and passes it to the wrapped thief viewer.
 */
using Android.Content;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Thief
{
    internal class ThiefBroadcastReceiver : BroadcastReceiver
    {
        private readonly IThiefViewer _thiefViewer;

        public ThiefBroadcastReceiver(IThiefViewer thiefViewer)
        {
            _thiefViewer = thiefViewer;
        }

        public override void OnReceive(Context context, Intent intent)
        {
            _thiefViewer.ShowThief();
            // Aborting ends the ordered broadcast here, so no lower-priority receiver also handles
            // it.
            InvokeAbortBroadcast();
        }
    }
}
