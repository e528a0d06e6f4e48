/*
 * Implements IThiefViewer by starting ThiefDialogActivity. That activity is SingleTop, so a repeat
 * call while it is on top adds no second copy.
 */
using Android.Content;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Thief
{
	public class ThiefDialogViewer : IThiefViewer
	{
		private readonly Context _context;

		public ThiefDialogViewer(Context context)
		{
			_context = context;
		}
		
		public void ShowThief()
		{
			_context.StartActivity(typeof(ThiefDialogActivity));
		}
	}
}
