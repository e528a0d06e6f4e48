/*
 * Declares the launcher activity, shown in portrait with a splash theme and kept out of the back
 * stack, which displays the View_Startup layout during MvvmCross startup.
 */
namespace ElbeRix.Flow.Client.Android
{
	using global::Android.App;
	using global::Android.Content.PM;
	using Cirrious.MvvmCross.Droid.Views;

	[Activity(Label = "Flow"
		, MainLauncher = true
		, Icon = "@drawable/icon"
		, Theme = "@style/Theme.Splash"
        , NoHistory = true
		, ScreenOrientation = ScreenOrientation.Portrait)]
	public class SplashScreen : MvxSplashScreenActivity
	{
		


		/// <summary>
		/// Constructor
		/// </summary>
		public SplashScreen ()
			: base(Resource.Layout.View_Startup)
		{
			
		}
	}

}
