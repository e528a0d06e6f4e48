/*
 * Calls ShowThief for any delivered intent without checking its action. It then aborts the ordered
 * broadcast so that later receivers skip it.
 */
using Android.Content;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Thief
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
			InvokeAbortBroadcast();
		}
	}
}
