/*
 * Gives each grid position the column span derived from the width the control layout assigns it,
 * out of the 12 columns UserStepVirtualView sets up.
 */
using AndroidX.RecyclerView.Widget;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;

namespace ElbeRix.Flow.Client.Android.MVP.Execution
{
    class UserStepSpanSizeLookup : GridLayoutManager.SpanSizeLookup
    {
        readonly IControlLayout _layout;

        public UserStepSpanSizeLookup(IControlLayout layout)
        {
            _layout = layout;
        }

        public override int GetSpanSize(int position)
            => _layout.WidthOf(position).ToColSpan();
    }
}
