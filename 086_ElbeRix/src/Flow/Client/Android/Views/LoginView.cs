/*
 * Shows the login screen for LoginViewModel. OnCreate plays the fade-in entry transition, and once
 * the view model is attached, OnViewModelSet inflates the LoginScreen layout.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;

using Cirrious.MvvmCross.ViewModels;
using ElbeRix.Flow.Client.Android.Views.Helpers;
using ElbeRix.Flow.Client.Core.ViewModels;

namespace ElbeRix.Flow.Client.Android.Views
{
    [Activity(Label = "Flow Login", Theme = "@android:style/Theme.Holo.Light")]
    [MvxViewFor(typeof(LoginViewModel))]
    public class LoginView : BaseActivity
    {
        /// <summary>
        /// The explicit cast throws if a view model of another type is attached.
        /// </summary>
        public new LoginViewModel ViewModel
        {
            get { return (LoginViewModel)base.ViewModel; }
            set { base.ViewModel = value; }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            OverridePendingTransition(Resource.Animation.fade_in, Resource.Animation.stay1sec);
        }

        protected override void OnViewModelSet()
        {
            SetContentView(Resource.Layout.LoginScreen);
        }
    }
}
