/*
 * Adapts a list of view models to MvvmCross-bound item views. The template selector turns each
 * item into a layout resource id, and that id is used as the view type. Each new holder is
 * inflated from that layout with its own binding context, and binding sets the holder's data
 * context to the item at that position. The list can be replaced or edited in ranges, and each
 * edit is followed by the matching change notification. Category index tuples are stored here for
 * decorators to read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Support.V7.Widget;
using Android.Views;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using ElbeRix.Flow.Client.Core.ViewModels.Home;

namespace ElbeRix.Flow.Client.Android.Views.Helpers.HeaderRecyclerView
{
    public class HeaderRecyclerViewAdapter : RecyclerView.Adapter
    {
        protected readonly IMvxAndroidBindingContext BindingContext;
        /// <summary>
        /// UpdateItemSource replaces this list rather than editing it. Any object that holds the
        /// old reference, such as a span size lookup, must be given the new list.
        /// </summary>
        protected List<object> itemsSource;
        /// <summary>
        /// Each tuple holds a category's first position, last position and title. The field stays
        /// null until SetCategoryIndexes is called.
        /// </summary>
        protected List<Tuple<int, int, string>> categoryIndexes;
        protected IRecyclerViewTemplateSelector TemplateSelector;
        protected HeaderRecyclerView RecyclerView;

        public HeaderRecyclerViewAdapter(IMvxAndroidBindingContext bindingContext, IRecyclerViewTemplateSelector templateSelector, HeaderRecyclerView recyclerView)
        {
            itemsSource = new List<object>();
            BindingContext = bindingContext;
            TemplateSelector = templateSelector;
            RecyclerView = recyclerView;
        }

        public override int ItemCount => itemsSource.Count;

        public override int GetItemViewType(int position)
        {
            var item = itemsSource[position];
            // The returned layout id is the view type, so OnCreateViewHolder receives it directly
            // as the layout to inflate, and items with the same layout share recycled holders.
            return TemplateSelector.GetLayoutForType(item);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var dataContext = itemsSource[position];
            ((MvxViewHolder)holder).DataContext = dataContext;

            if (dataContext.GetType() == typeof(WorkflowMenuViewModel))
            {
                var l = (LinearLayoutManager) RecyclerView?.GetLayoutManager();
                var last = l.FindLastVisibleItemPosition();
                var v = l.FindViewByPosition(last);
                var menuList = v?.FindViewById<View>(Resource.Id.menuListItems);
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each holder gets a fresh binding context that shares the adapter's layout inflater,
            // so its bindings are separate from those of other items.
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflater, null);
            var itemBindingView = bindingContext.BindingInflate(viewType, parent, false);
            // The click commands are read from the recycler view once, when the holder is created.
            // Later changes to them do not reach existing holders.
            return new MvxViewHolder(itemBindingView, bindingContext) { Click = RecyclerView.ItemClick, LongClick = RecyclerView.ItemLongClick };
        }

        public override void OnViewAttachedToWindow(Java.Lang.Object holder)
        {
            base.OnViewAttachedToWindow(holder);
            // The cast assumes that every holder came from this adapter's OnCreateViewHolder.
            var mvxHolder = (MvxViewHolder)holder;
            mvxHolder.OnAttachedToWindow();
        }

        public override void OnViewDetachedFromWindow(Java.Lang.Object holder)
        {
            base.OnViewDetachedFromWindow(holder);
            var mvxHolder = (MvxViewHolder)holder;
            mvxHolder.OnDetachedFromWindow();
        }

        public List<object> ItemsSource => itemsSource;

        public List<Tuple<int, int, string>> CategoryIndexes => categoryIndexes;

        internal void UpdateItemSource(IEnumerable<object> itemsSource)
        {
            // ToList copies the sequence, so later changes to the caller's collection are not seen
            // here. NotifyDataSetChanged then rebinds everything, because no finer-grained change
            // is known.
            this.itemsSource = itemsSource.ToList();
            NotifyDataSetChanged();
        }

        internal void InsertItemsAtIndex(int index, IEnumerable<object> items)
        {
            itemsSource.InsertRange(index, items);
            // The notified count must match the inserted range so that later positions shift
            // correctly. For example, inserting 3 items at index 2 into 5 items moves the old item
            // 2 to position 5.
            NotifyItemRangeInserted(index, items.Count());
        }

        internal void RemoveItemsAtIndex(int index, int count)
        {
            // RemoveRange throws if index plus count runs past the end, so the notification is
            // sent only after a successful removal.
            itemsSource.RemoveRange(index, count);
            NotifyItemRangeRemoved(index, count);
        }

        internal void RemoveItemAtIndex(int index)
        {
            itemsSource.RemoveAt(index);
            NotifyItemRemoved(index);
        }

        internal void SetCategoryIndexes(List<Tuple<int, int, string>> categoryIndexes)
        {
            // The list is stored by reference and no change notification is sent. Decorators read
            // it on their next layout or draw pass.
            this.categoryIndexes = categoryIndexes;
        }
    }
}
