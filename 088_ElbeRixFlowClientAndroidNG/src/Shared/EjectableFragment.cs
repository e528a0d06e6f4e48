/*
 * Lets a fragment close its host activity by finishing it.
 */
using AndroidX.Fragment.App;

namespace ElbeRix.Flow.Client.Android.NG.Shared
{
	public class EjectableFragment : Fragment
	{
		public void Eject() => Activity.Finish();
	}
}
