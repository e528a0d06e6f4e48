/*
 * Binds image-selection cells into a header recycler view. It inflates each cell with its own
 * binding context and gives every holder the pixel sizes received at construction. Clicks and long
 * clicks are forwarded to the recycler view's item commands.
 */
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using ElbeRix.Flow.Client.Android.Views.Helpers.HeaderRecyclerView;
using ElbeRix.Flow.Client.MvvmCross.ViewModels.Execution.HistoryEvents;
using Android.Support.V7.Widget;
using Android.Views;
using ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls;


namespace ElbeRix.Flow.Client.Android.Views.Execution.ImageSelection
{
    public class ImageSelectionRecyclerViewAdapter : HeaderRecyclerViewAdapter
    {

        /// <summary>
        /// Pixel sizes are passed unchanged to each new holder. The holder sizes the image from the
        /// height value only.
        /// </summary>
        int imageWidth;
        int imageHeight;

        public ImageSelectionRecyclerViewAdapter(IMvxAndroidBindingContext bindingContext, IRecyclerViewTemplateSelector templateSelector, HeaderRecyclerView recyclerView, int imageWidth, int imageHeight) : base(bindingContext, templateSelector, recyclerView)
        {
            this.imageWidth = imageWidth;
            this.imageHeight = imageHeight;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each holder gets a fresh binding context, so its bindings stay separate from those
            // of other rows.
            var context = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflater);
            // The view type is a layout resource id, which the template selector supplies, so it
            // is inflated directly.
            var view = context.BindingInflate(viewType, parent, false);
            return new ImageViewViewHolder(view, context, imageWidth, imageHeight)
            {
                Click = RecyclerView.ItemClick,
                LongClick = RecyclerView.ItemLongClick
            };
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Every item must be an ImageSelectionCellViewModel; any other type throws an
            // InvalidCastException.
            var item = (ImageSelectionCellViewModel)itemsSource[position];

            var vh = (ImageViewViewHolder)holder;
            vh.DataContext = item;
            // Starts the asynchronous load for this cell's URL. This happens on every bind, so a
            // recycled holder is given the new image.
            vh.SetImage(item.ImageUrl);
            ((ImageViewViewHolder)holder).DataContext = item;
        }
    }
}
