/*
 * Implements the thief viewer by starting the thief dialog activity directly from the given
 * context, without a broadcast.
 */
using Android.Content;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Thief
{
    public class ThiefDialogViewer : IThiefViewer
    {
        private readonly Context _context;

        public ThiefDialogViewer(Context context)
        {
            _context = context;
        }

        public void ShowThief() => _context.StartActivity(typeof(ThiefDialogActivity));
    }
}
