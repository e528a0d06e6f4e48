using Android.App;
using Cirrious.MvvmCross.ViewModels;
using ElbeRix.Flow.Client.Android.Views.Helpers;
using ElbeRix.Flow.Client.Core.ViewModels;

namespace ElbeRix.Flow.Client.Android.Views
{
    /// <summary>
    /// The first screen: the server address (changed through its dialog), the user name, environment and
    /// language, and Enter. Its layout is bound to EnterViewModel through MvvmCross.
    /// </summary>
    [Activity(Label = "Flow", Theme = "@android:style/Theme.Holo.Light")]
    [MvxViewFor(typeof(EnterViewModel))]
    public class EnterView : BaseActivity
    {
        public new EnterViewModel ViewModel
        {
            get { return (EnterViewModel)base.ViewModel; }
            set { base.ViewModel = value; }
        }

        protected override void OnViewModelSet()
        {
            SetContentView(Resource.Layout.EnterScreen);
        }
    }
}
