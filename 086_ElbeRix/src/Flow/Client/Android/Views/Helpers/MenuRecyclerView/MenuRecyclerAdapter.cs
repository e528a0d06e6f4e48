/*
 * The same binding adapter as HeaderRecyclerViewAdapter, except that it creates MenuViewHolder
 * instances and sets their data context on bind. The view type, item list and attach handling all
 * come from the base class.
 */
using Android.Support.V7.Widget;
using Android.Views;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using ElbeRix.Flow.Client.Android.Views.Helpers.HeaderRecyclerView;
using ElbeRix.Flow.Client.Core.ViewModels.Home;

namespace ElbeRix.Flow.Client.Android.Views.Helpers.MenuRecyclerView
{
    public class MenuRecyclerAdapter : HeaderRecyclerViewAdapter
    {
        public MenuRecyclerAdapter(IMvxAndroidBindingContext bindingContext, IRecyclerViewTemplateSelector templateSelector, HeaderRecyclerView.HeaderRecyclerView recyclerView) : base(bindingContext, templateSelector, recyclerView)
        { }

        /// <summary>
        /// The base OnBindViewHolder is not called. The cast relies on every holder coming from
        /// this class's OnCreateViewHolder.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var dataContext = itemsSource[position];

            ((MenuViewHolder)holder).DataContext = dataContext;

            if (dataContext.GetType() == typeof(WorkflowMenuViewModel))
            {
                var l = (LinearLayoutManager)RecyclerView?.GetLayoutManager();
                var last = l.FindLastVisibleItemPosition();
                var v = l.FindViewByPosition(last);
                var menuList = v?.FindViewById<View>(Resource.Id.menuListItems);
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflater, null);
            var itemBindingView = bindingContext.BindingInflate(viewType, parent, false);
            // The click commands are copied from the recycler view when each holder is made, so
            // they should be set before the first layout.
            return new MenuViewHolder(itemBindingView, bindingContext) { Click = RecyclerView.ItemClick, LongClick = RecyclerView.ItemLongClick };
        }
    }
}
