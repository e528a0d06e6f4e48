/*
 * Two helpers for the home grid: a span lookup that gives full-width rows every column and other
 * rows one, and a fragment extension that acts once on navigation arguments.
 */
using System;
using AndroidX.RecyclerView.Widget;
using ElbeRix.Flow.Client.Android.MVP.Shared;
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.MVP.Home
{
    internal class HomeViewSpanSizeLookup : GridLayoutManager.SpanSizeLookup
    {
        private readonly Func<int, bool> _isFullWidth;
        private readonly int _columnSpan;

        public HomeViewSpanSizeLookup(Func<int, bool> isFullWidth, int columnSpan)
        {
            _isFullWidth = isFullWidth;
            _columnSpan = columnSpan;
        }

        public override int GetSpanSize(int position) => _isFullWidth(position) ? _columnSpan : 1;
    }

    public static class HomeViewStartedExtension
    {
        public static void HandleTransitionedToView(this FragmentBase baseView, IHomeViewFragment homeViewFragment,
            IHomeViewPresenter homeViewPresenter)
        {
            // Opens the inbox when an inbox id is present.
            if (baseView.Arguments != null)
            {
                var inboxId = baseView.Arguments.TryGetGuid(HomeViewBundleKeys.InboxIdKey);
                var workflowId = baseView.Arguments.TryGetGuid(HomeViewBundleKeys.WorkflowIdKey);

                inboxId.IfSome(i => homeViewPresenter.OnOpenInbox.Run(i));
                // Scrolls to the workflow only when no inbox id was given, so an inbox takes
                // precedence.
                workflowId.Where(_ => inboxId.IsNone())
                    .Switch(homeViewFragment.ScrollToWorkflow, () => { });

                // Clearing Arguments stops the same navigation from repeating the next time the
                // view starts.
                baseView.Arguments = null;
            }
        }
    }
}
