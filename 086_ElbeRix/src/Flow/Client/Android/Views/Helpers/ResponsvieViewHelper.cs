/*
 * Returns a margin equal to one tenth of the current top activity's display width in pixels,
 * truncated to an integer; for example, a 1080 px width gives 108. It resolves the activity
 * through MvvmCross on each call, so a current top activity must exist.
 */
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid.Platform;
namespace ElbeRix.Flow.Client.Android.Views.Helpers
{
	public class ResponsvieViewHelper
	{
		public static int GetMargin()
		{
			var activity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
			var windowManager = activity.WindowManager;
			var display = windowManager.DefaultDisplay;
			var size = new Point();
			display.GetSize(size);
			var width = size.X;
			return (int)(width * 0.1);
		}
	}
}
