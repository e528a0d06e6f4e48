/*
 * Binds external credential rows. OnCreateViewHolder inflates the layout id passed in as viewType,
 * giving each row its own binding context. OnBindViewHolder later sets the item at that position
 * as the holder's data context.
 */
using Android.Support.V7.Widget;
using Android.Views;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Binding.ExtensionMethods;
using ElbeRix.Flow.Client.Android.Views.Helpers.HeaderRecyclerView;

namespace ElbeRix.Flow.Client.Android.Views.Helpers.ExternalCredentials
{
    public class ExternalCredentialsViewHolder : MvxViewHolder
    {
        public ExternalCredentialsViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
        {
        }
    }


    public class ExternalCredenttialsRecyclerViewAdapter : HeaderRecyclerViewAdapter
    {
        public ExternalCredenttialsRecyclerViewAdapter(IMvxAndroidBindingContext bindingContext, IRecyclerViewTemplateSelector templateSelector, HeaderRecyclerView.HeaderRecyclerView recyclerView) : base(bindingContext, templateSelector, recyclerView)
        {
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // The item comes from the base adapter's itemsSource, and the position must fall
            // within it.
            object item = itemsSource[position];

            // The cast relies on every holder being created by OnCreateViewHolder below.
            var externalCredentialsViewHolder = (ExternalCredentialsViewHolder)(object)holder;

            externalCredentialsViewHolder.DataContext = item;


        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var context = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflater);
            // viewType is used directly as a layout resource id, so the base adapter's view types
            // must be layout ids.
            View headerView = context.BindingInflate(viewType, parent, false);

            // Each holder forwards its clicks to the recycler view's ItemClick.
            return new ExternalCredentialsViewHolder(headerView, context) {Click = RecyclerView.ItemClick};
        }
    }
}
