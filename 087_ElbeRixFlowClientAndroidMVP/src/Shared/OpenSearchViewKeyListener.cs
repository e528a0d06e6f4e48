/*
 * Expands a collapsed SearchView when Enter or key code 160 goes down, and consumes that event;
 * all other keys and states pass through.
 */
using Android.Views;
using Android.Widget;
using Java.Lang;

namespace ElbeRix.Flow.Client.Android.MVP.Shared
{
	public class OpenSearchViewKeyListener : Object, View.IOnKeyListener
	{
		public bool OnKey(View v, Keycode keyCode, KeyEvent e)
		{
			if (v == null) return false;

			if (v is SearchView searchView && searchView.Iconified && (keyCode == Keycode.Enter || (int)keyCode == 160) && e.Action == KeyEventActions.Down)
			{
				searchView.Iconified = false;
				return true;
			}
			return false;
		}
	}
}
