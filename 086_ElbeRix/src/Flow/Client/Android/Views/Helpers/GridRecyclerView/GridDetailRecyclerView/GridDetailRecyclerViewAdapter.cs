/*
 * Creates the view holders for grid detail lists on top of HeaderRecyclerViewAdapter, overriding
 * only holder creation. Each item is inflated with its own MvvmCross binding context, using
 * viewType as the layout resource. Each holder is wired to the RecyclerView's item click and
 * long-click values.
 */
using Android.Support.V7.Widget;
using Android.Widget;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using ElbeRix.Flow.Client.Android.Helpers;
using ElbeRix.Flow.Client.Android.Views.Helpers.HeaderRecyclerView;
using ElbeRix.Flow.Client.MvvmCross.Helpers.Grid;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;

namespace ElbeRix.Flow.Client.Android.Views.Helpers.GridRecyclerView.GridDetailRecyclerView
{
    public class GridDetailRecyclerViewAdapter : HeaderRecyclerViewAdapter
    {
        public GridDetailRecyclerViewAdapter(
            IMvxAndroidBindingContext bindingContext,
            IRecyclerViewTemplateSelector templateSelector,
            HeaderRecyclerView.HeaderRecyclerView recyclerView) : base(bindingContext, templateSelector, recyclerView)
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(global::Android.Views.ViewGroup parent, int viewType)
        {
            // A new binding context is built for every holder from the parent's context and the
            // adapter's layout inflater, so each item's bindings get their own context.
            var bindingContext = new MvxAndroidBindingContext(parent.Context, this.BindingContext.LayoutInflater);
            var view = bindingContext.BindingInflate(viewType, parent, false);
            // Click and LongClick take the RecyclerView's ItemClick and ItemLongClick values at
            // the moment each holder is created.
            return new GridDetailViewHolder(view, bindingContext)
            {
                Click = this.RecyclerView.ItemClick,
                LongClick = this.RecyclerView.ItemLongClick
            };
        }
    }
}
