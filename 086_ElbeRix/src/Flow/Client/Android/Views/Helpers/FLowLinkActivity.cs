/*
 * Activity that shows the main layout and pops a dialog showing the encoded authority of the URI
 * it was started with.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace ElbeRix.Flow.Client.Android.Views.Helpers
{
	[Activity (Label = "FLowLinkActivity")]			
	public class FLowLinkActivity : Activity
	{
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

			SetContentView (Resource.Layout.Main);
			Intent intent = Intent;
			AlertDialog.Builder dialog = new AlertDialog.Builder (this);
			dialog.SetTitle ("Superduperapp");
			// Requires a URI in the intent; Intent.Data being null makes this line throw
			// NullReferenceException.
			dialog.SetMessage ("Code: " + intent.Data.EncodedAuthority);
			dialog.Show ();
		}
	}
}
