using Android.Content;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.ViewModels;
using ElbeRix.Flow.Client.Core.PresentationHints;

namespace ElbeRix.Flow.Client.Android
{
    /// <summary>
    /// Shows view models as activities. After a ClearHistoryPresentationHint the next view shown starts a
    /// new task, so the activities before it are gone and Back cannot return to them.
    /// </summary>
    public class AndroidViewPresenter : MvxAndroidViewPresenter
    {
        private bool clearHistory;

        public override void ChangePresentation(MvxPresentationHint hint)
        {
            if (hint is ClearHistoryPresentationHint)
            {
                clearHistory = true;
                return;
            }
            base.ChangePresentation(hint);
        }

        protected override void Show(Intent intent)
        {
            if (clearHistory)
            {
                intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
                clearHistory = false;
            }
            base.Show(intent);
        }
    }
}
