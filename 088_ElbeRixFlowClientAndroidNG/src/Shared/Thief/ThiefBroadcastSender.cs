/*
 * Implements IThiefViewer by sending an ordered broadcast with ShowThiefAction, limited to this
 * app's package, instead of showing a view itself. A receiver such as ThiefBroadcastReceiver picks
 * it up.
 */
using Android.Content;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.SessionService;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Thief
{
	public class ThiefBroadcastSender : IThiefViewer
	{
		private readonly Context _context;
		private readonly IThiefState _state;
		private readonly ISessionStateService _sessionStateService;

		public ThiefBroadcastSender(Context context)
		{
			_context = context;
		}

		public void ShowThief()
		{
			Intent intent = new Intent(ThiefActionConst.ShowThiefAction);
			intent.SetPackage(_context.PackageName);
			_context.SendOrderedBroadcast(intent, null);
		}
	}
}
