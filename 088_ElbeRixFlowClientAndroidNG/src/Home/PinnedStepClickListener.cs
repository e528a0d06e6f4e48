/*
 * Forwards a tap on a pinned step view to the pinned step bar adapter, along with the pinned step
 * item this listener was created for.
 */
using ElbeRix.Flow.Client.Android.NG.Execution;
using ElbeRix.Flow.Client.Presenter.Execution;

namespace ElbeRix.Flow.Client.Android.NG.Home;

internal class PinnedStepClickListener(PinnedStepItem pinnedStep, PinnedStepBarAdapter adapter)
    : Java.Lang.Object, global::Android.Views.View.IOnClickListener
{
    private readonly PinnedStepItem _pinnedStep = pinnedStep;

    private PinnedStepBarAdapter Adapter { get; } = adapter;

    public void OnClick(global::Android.Views.View? v)
    {
        Adapter.OnPinnedStepClicked(_pinnedStep);
    }
}
