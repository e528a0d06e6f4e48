/*
 * Computes offsets for a RecyclerView of controls. It adds a top gap of Space before any item the
 * current layout marks as starting a new group. It also sets left and right insets for control
 * views from each control's own inner padding, halved on a side that has a neighbour. With no
 * layout set, every query falls back to false, so there are no group gaps and controls get full
 * padding on both sides.
 */
using Android.Graphics;
using AndroidX.RecyclerView.Widget;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Framework.Util;
using View = Android.Views.View;

namespace ElbeRix.Flow.Client.Android.MVP.Execution
{
    /// <summary>
    /// Adds space around entire groups of controls, as well as between controls within those groups.
    /// </summary>
    public class ExecutionSpacerDecoration : RecyclerView.ItemDecoration
    {
        private IMaybe<IControlLayout> _layout = Actually.No<IControlLayout>();

        public ExecutionSpacerDecoration(int space) : this(space, Actually.No<IControlLayout>())
        {
        }

        public ExecutionSpacerDecoration(int space, IMaybe<IControlLayout> layout)
        {
            Space = space;
            _layout = layout;
        }

        public int Space { get; }

        public void UpdateLayout(IControlLayout layout)
        {
            // Replaces the layout rather than changing it, so offsets computed after this call use
            // the new layout.
            _layout = layout.ToSome();
        }

        public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent,
            RecyclerView.State state)
        {
            base.GetItemOffsets(outRect, view, parent, state);

            // ViewAdapterPosition is -1 (RecyclerView.NoPosition) when the view's adapter position
            // is unknown, and the group check below excludes that case.
            var position = ((RecyclerView.LayoutParams) view.LayoutParameters).ViewAdapterPosition;

            // NewGroup
            if (position >= 0 && _layout.Select(l => l.IsNewGroup(position)).Otherwise(false))
                outRect.Top = Space;

            // Inner controls
            if (view is ControlBase controlBase)
            {
                var hasContentToTheLeft = _layout.Select(l => l.HasContentToTheLeft(position)).Otherwise(false);
                // Example: with an inner padding of 16 px, a control with a neighbour to its left
                // gets 8 px there and the neighbour gets 8 px on its right, so the gap between
                // them matches the 16 px used at outer edges.
                outRect.Left = hasContentToTheLeft ? controlBase.GetInnerPaddingInPx() / 2 : controlBase.GetInnerPaddingInPx();

                var hasContentToTheRight = _layout.Select(l => l.HasContentToTheRight(position)).Otherwise(false);
                outRect.Right = hasContentToTheRight ? controlBase.GetInnerPaddingInPx() / 2 : controlBase.GetInnerPaddingInPx();
            }
        }
    }
}
