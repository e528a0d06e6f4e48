/*
 * A logged-in activity that can close itself by finishing.
 */
namespace ElbeRix.Flow.Client.Android.NG.Shared
{
	public class EjectableLoggedInActivity : LoggedInActivity
	{
		public void Eject() => Finish();
	}
}
