namespace ElbeRix.Flow.Client.Android.MVP.Shared
{
	public class EjectableLoggedInActivity : LoggedInActivity
	{
		/// <summary>
		/// Finishes this activity.
		/// </summary>
		public void Eject() => Finish();
	}
}
