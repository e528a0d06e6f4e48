/*
 * Shows the tablet workflow menu as a recycler whose flat item list carries category header
 * ranges. Setup is deferred through a ViewFullyCreatedInvoker, which receives the ViewCreated and
 * ViewModelSet signals. Its OnFullyCreatedAsync callback creates the adapter, the item decorator
 * and a screen-sized layout manager, then loads the items. On rotation the decorator and layout
 * manager are rebuilt from the new display size and the adapter is told to redraw.
 */
using ElbeRix.Flow.Client.Android.Views.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content.Res;
using Android.OS;
using Android.Util;
using Android.Views;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Droid.Fragging.Fragments;
using ElbeRix.Flow.Client.Android.Helpers;
using ElbeRix.Flow.Client.Android.Views.Helpers.HeaderRecyclerView;
using ElbeRix.Flow.Client.Core.ViewModels.Home;

namespace ElbeRix.Flow.Client.Android.Views
{
    public class HomeTabletViewMenuPage : MvxFragment, IViewFullyCreatedInvokerListener
    {
        private HeaderRecyclerView recyclerView;
        private HomeViewTabletLayoutManager layoutManager;
        private HomeViewTabletItemDecorator itemDecorator;
        private ViewFullyCreatedInvoker invoker;

        /// <summary>
        /// This is read only when the adapter is created in OnFullyCreatedAsync, so a replacement
        /// selector must be assigned before that point.
        /// </summary>
        public IRecyclerViewTemplateSelector TemplateSelector { get; set; }

        public HomeTabletViewMenuPage()
        {
            invoker = new ViewFullyCreatedInvoker(this);
            TemplateSelector = new HomeViewItemTemplateSelector();
            invoker = new ViewFullyCreatedInvoker(this);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.HomeMenuTabletPage, null);

            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            invoker.ViewCreated();
        }

        public override void OnViewModelSet()
        {
            base.OnViewModelSet();
            invoker.ViewModelSet();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // The recycler is null if OnFullyCreatedAsync never ran, which is why the
            // null-conditional call is used.
            recyclerView?.Dispose();
        }

        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);

            // we need to recalculate the layout after a rotation - so:
            var displayMetrics = new DisplayMetrics();
            // The metrics are read again because width and height differ after a rotation, and the
            // layout manager is sized from them.
            Activity.WindowManager.DefaultDisplay.GetMetrics(displayMetrics);

            // 1: remove the decorator
            recyclerView.RemoveItemDecoration(itemDecorator);

            // 2: update the height for it (since decorator has a strange behavior for first and last items)
            itemDecorator = new HomeViewTabletItemDecorator();
            // The layout manager is given the new decorator instance, so both are replaced
            // together rather than one at a time.
            layoutManager = new HomeViewTabletLayoutManager(View.Context, displayMetrics.WidthPixels, displayMetrics.HeightPixels, itemDecorator);
            recyclerView.SetLayoutManager(layoutManager);

            // 3: add decorator again
            recyclerView.AddItemDecoration(itemDecorator);
            // 4: reload data
            recyclerView.GetAdapter().NotifyDataSetChanged();
        }

        private void ReloadMenuItems()
        {
            // Flattens uncategorized items first, then each category's items, and records every
            // category as (first index, last index inclusive, title). With 2 uncategorized items,
            // category A of 3 and B of 1, this gives A = (2, 4) and B = (5, 5) over 6 items. An
            // empty category gets a last index one below its first.
            var itemSourceWithHeaders = new List<object>();
            var categories = new List<Tuple<int, int, string>>();
            // The cast throws InvalidCastException if the view model is any other type.
            var vm = (WorkflowMenuViewModel)ViewModel;
                     

            itemSourceWithHeaders.AddRange(vm.UncategorizedItems);

            foreach (var category in vm.WorkflowCategories)
            {
                // because of the uncategorized items being in the list this needs to be move forward.
                categories.Add(new Tuple<int, int, string>(itemSourceWithHeaders.Count, itemSourceWithHeaders.Count + category.Items.Count - 1, category.CategoryTitle));
                itemSourceWithHeaders.AddRange(category.Items);
            }

            HeaderRecyclerViewAdapter adapter = (HeaderRecyclerViewAdapter)recyclerView.GetAdapter();
            adapter.UpdateItemSource(itemSourceWithHeaders);
            // The indexes refer to positions in the list just passed to UpdateItemSource, so both
            // must come from the same build.
            adapter.SetCategoryIndexes(categories);
        }

        public void OnFullyCreatedAsync()
        {
            DisplayMetrics displayMetrics = new DisplayMetrics();
            Activity.WindowManager.DefaultDisplay.GetMetrics(displayMetrics);
            
            // now do the setup here
            recyclerView = View.FindViewById<HeaderRecyclerView>(Resource.Id.homeMenu_recyclerView);
            
            HeaderRecyclerViewAdapter adapter = new HeaderRecyclerViewAdapter((IMvxAndroidBindingContext)BindingContext, TemplateSelector, recyclerView);
            recyclerView.SetAdapter(adapter);
            
            // initialize the decorator
            itemDecorator = new HomeViewTabletItemDecorator();
            layoutManager = new HomeViewTabletLayoutManager(View.Context, displayMetrics.WidthPixels, displayMetrics.HeightPixels, itemDecorator);
            recyclerView.SetLayoutManager(layoutManager);
            recyclerView.AddItemDecoration(itemDecorator);

            // load the items
            ReloadMenuItems();
        }
    }
}
