/*
 * Tells the grid how many of its columns each item spans by asking the control layout for that
 * position's width and converting it with ToColSpan.
 */
using AndroidX.RecyclerView.Widget;

using ElbeRix.Flow.Client.Presenter.Execution.Controls;

namespace ElbeRix.Flow.Client.Android.NG.Execution;

internal class UserStepSpanSizeLookup : GridLayoutManager.SpanSizeLookup
{
    readonly IControlLayout _layout;

    public UserStepSpanSizeLookup(IControlLayout layout)
    {
        _layout = layout;
    }

    public override int GetSpanSize(int position)
    {
        return _layout.WidthOf(position).ToColSpan();
    }
}
