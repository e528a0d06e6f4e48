/*
 * Computes per-item offsets for execution controls from an optional control layout. Items the
 * layout marks as starting a new group get a gap of Space pixels above them. ControlBase views
 * also get left and right insets from their inner padding, halved on any side that has
 * neighbouring content. UpdateLayout replaces the layout so that later offset passes use it.
 */
using Android.Graphics;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using ElbeRix.Flow.Client.Android.NG.Execution.Controls;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Execution {
    public class ExecutionSpacerDecoration : RecyclerView.ItemDecoration {

        public int Space { get; }
        /// <summary>
        /// With no layout, no group gaps are added and both sides get full padding.
        /// </summary>
        private IMaybe<IControlLayout> _layout = Actually.No<IControlLayout>();

        public ExecutionSpacerDecoration(int space) : this(space, Actually.No<IControlLayout>()) {
        }

        public ExecutionSpacerDecoration(int space, IMaybe<IControlLayout> layout) {
            Space = space;
            _layout = layout;
        }

        public void UpdateLayout(IControlLayout layout) {
            _layout = layout.ToSome();
        }

        public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, RecyclerView.State state) {
            base.GetItemOffsets(outRect, view, parent, state);

            var position = ((RecyclerView.LayoutParams) view.LayoutParameters).ViewAdapterPosition;
            // A negative adapter position means the view has no current position, so the group
            // check is skipped.
            if (position >= 0 && _layout.Select(l => l.IsNewGroup(position)).Otherwise(false)) {
                outRect.Top = Space;
            }

            var controlBase = view as ControlBase;
            if (controlBase == null) {
                return;
            }

            var hasContentToTheLeft = _layout.Select(l => l.HasContentToTheLeft(position)).Otherwise(false);
            // Example: inner padding 16 px with content on the left gives 8, so two side-by-side
            // controls together leave 16 between them.
            outRect.Left = hasContentToTheLeft ? controlBase.GetInnerPaddingInPx() / 2 : controlBase.GetInnerPaddingInPx();

            var hasContentToTheRight = _layout.Select(l => l.HasContentToTheRight(position)).Otherwise(false);
            outRect.Right = hasContentToTheRight ? controlBase.GetInnerPaddingInPx() / 2 : controlBase.GetInnerPaddingInPx();
        }
    }
}
