/*
 * Forwards a click on a pinned-step view to the adapter, passing the step item captured when the
 * listener was created.
 */
using Android.Views;
using Java.Lang;
using ElbeRix.Flow.Client.Presenter.Execution;

namespace ElbeRix.Flow.Client.Android.MVP.Execution
{
    /// <summary>
    /// Derives from Java.Lang.Object so Android can hold it as a Java click listener.
    /// </summary>
    internal class PinnedStepClickListener : Object, View.IOnClickListener
    {
        private readonly PinnedStepItem _pinnedStep;

        public PinnedStepClickListener(PinnedStepItem pinnedStep, PinnedStepBarAdapter adapter)
        {
            _pinnedStep = pinnedStep;
            Adapter = adapter;
        }

        private PinnedStepBarAdapter Adapter { get; }

        public void OnClick(View v) => Adapter.OnPinnedStepClicked(_pinnedStep);
    }
}
