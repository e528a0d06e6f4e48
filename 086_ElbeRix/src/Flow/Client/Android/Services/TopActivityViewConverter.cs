/*
 * Returns the current top Android activity as an MvvmCross view.
 */
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid.Platform;
using Cirrious.MvvmCross.Views;
using ElbeRix.Flow.Client.MvvmCross.Services.Interfaces;

namespace ElbeRix.Flow.Client.Android.Services
{
    public class TopActivityViewConverter : ITopActivityViewConverter
    {
        private IMvxAndroidCurrentTopActivity topActivityResolver;

        public TopActivityViewConverter()
        {
            topActivityResolver = Mvx.Resolve<IMvxAndroidCurrentTopActivity>();
        }

        public IMvxView GetTopActivityView()
        {
            // A null activity gives null; an activity that does not implement IMvxView makes the
            // cast throw InvalidCastException.
            return (IMvxView)topActivityResolver.Activity;
        }
    }
}
