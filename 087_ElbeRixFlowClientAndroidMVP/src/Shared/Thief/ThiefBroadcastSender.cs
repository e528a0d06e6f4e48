/*
 * Implements the thief viewer by sending an ordered show-thief broadcast, leaving the display to
 * the receivers registered for that action.
 */
using Android.Content;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.SessionService;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Thief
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

        /// <summary>
        /// A null receiver permission lets any registered receiver of the action get the broadcast.
        /// </summary>
        public void ShowThief() => _context.SendOrderedBroadcast(new Intent(ThiefActionConst.ShowThiefAction), null);
    }
}
