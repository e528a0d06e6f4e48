/*
 * Hosts two stacked recycler grids, one over the parent view model's top rows and one over its
 * added rows, plus a more-content indicator. On attach it finds its child views and, if a view
 * model is set, subscribes weakly to the parent and builds both grids. A horizontal scroll in
 * either grid is copied to the other. A parent Model change rebuilds both grids, while a Rows
 * change only reloads the top grid.
 */
using System.ComponentModel;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using ElbeRix.Flow.Client.Android.Views.Helpers.GridRecyclerView;
using ElbeRix.Flow.Client.MvvmCross.Helpers;
using ElbeRix.Flow.Client.MvvmCross.ViewModels.Execution.Controls.GridView;

namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls.GridView
{
    /// <summary>
    /// The implementation below hides the indicator when passed true, meaning scrolled to the end,
    /// and shows it when passed false.
    /// </summary>
    public interface ISetShowMoreIndicator
    {
        void SetMoreContentIndicator(bool scrolledToEnd);
    }

    public class GridTableView : RelativeLayout, ISetShowMoreIndicator
    {
        private Helpers.HeaderRecyclerView.HeaderRecyclerView gridView;
        private Helpers.HeaderRecyclerView.HeaderRecyclerView addedRowsGrid;
        private View scrollIndicator;
        private GridControlDecorator verticalDecorator;
        private GridControlLayoutManager verticalLayoutManager;
        private GridControlLayoutManager addedRowsVerticalLayoutManager;
        /// <summary>
        /// Null until SetGridWidth runs. InitGrid reads .Value, so SetGridWidth must come first or
        /// InitGrid throws InvalidOperationException.
        /// </summary>
        private int? gridDisplayWidth;
        /// <summary>
        /// Weak subscriptions keep the parent view model from holding this view alive, and clearing
        /// them on detach stops further callbacks.
        /// </summary>
        private WeakSubscriptionCollection subscriptions = new WeakSubscriptionCollection();
        private GridControlTouchListener touchListener;
        private View addedRowsScrollIndicator;

        public GridTableView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            gridView = FindViewById<Helpers.HeaderRecyclerView.HeaderRecyclerView>(Resource.Id.gridTableView);
            gridView.HasFixedSize = false;
            scrollIndicator = FindViewById<View>(Resource.Id.scrollIndicator);

            addedRowsGrid = FindViewById<Helpers.HeaderRecyclerView.HeaderRecyclerView>(Resource.Id.addedRowsGridTableView);
            addedRowsGrid.HasFixedSize = false;
            addedRowsScrollIndicator = FindViewById<View>(Resource.Id.gridAddedRowsScrollIndicator);


            // Without a view model, nothing is subscribed or built.
            if (ViewModel != null)
            {
                subscriptions.Add(ViewModel.Parent.WeakSubscribe(ParentViewModel_PropertyChanged));
                InitGrid();
            }

        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
            subscriptions.Clear();
        }

        protected override void Dispose(bool disposing)
        {
            scrollIndicator?.Dispose();
            gridView?.Dispose();
            base.Dispose(disposing);
        }

        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            base.OnLayout(changed, left, top, right, bottom);
        }

        /// <summary>
        /// Keeps the width for a later InitGrid, and once the grids exist, passes it straight to
        /// both layout managers.
        /// </summary>
        public void SetGridWidth(int width)
        {

            gridDisplayWidth = width;
            if (verticalLayoutManager != null)
            {
                verticalLayoutManager.SetGridMeasureSpecs(width);
                addedRowsVerticalLayoutManager?.SetGridMeasureSpecs(width);
            }
        }

        public GridTableViewModel ViewModel { get; set; }

        public void InitGrid()
        {

            if (verticalDecorator != null)
            {
                gridView.RemoveItemDecoration(verticalDecorator);
            }

            var currentContext = MvxAndroidBindingContextHelpers.Current();

            // Each grid gets its own adapter and layout manager over its own row list, and both
            // share the parent view model and this view.
            var rows = ViewModel.Parent.TopRowList;

            var adapter = new GridControlAdapter(currentContext, ViewModel.Parent, rows);
            gridView.SetAdapter(adapter);
            verticalLayoutManager = new GridControlLayoutManager(ViewModel.Parent, this, Context, rows);
            gridView.SetLayoutManager(verticalLayoutManager);
            verticalLayoutManager.SetGridMeasureSpecs(gridDisplayWidth.Value);
            verticalLayoutManager.ScrolledHorizontal += VerticalLayoutManager_ScrolledHorizontal; ;

            var addedRows = ViewModel.Parent.AddedRows;
            var addedRowsAdapter = new GridControlAdapter(currentContext, ViewModel.Parent, addedRows);
            addedRowsGrid.SetAdapter(addedRowsAdapter);
            addedRowsVerticalLayoutManager = new GridControlLayoutManager(ViewModel.Parent, this, Context, addedRows);
            addedRowsGrid.SetLayoutManager(addedRowsVerticalLayoutManager);
            addedRowsVerticalLayoutManager.SetGridMeasureSpecs(gridDisplayWidth.Value);
            addedRowsVerticalLayoutManager.ScrolledHorizontal += AddedRowsVerticalLayoutManager_ScrolledHorizontal;;

        }

        /// <summary>
        /// Copies a horizontal scroll of the added-rows grid to the top grid, with ScrollBy taking
        /// the event's ActualScrollXPosition as a pixel offset. The position check skips a grid
        /// that is already aligned: if both grids are at x 120, nothing is scrolled.
        /// </summary>
        private void AddedRowsVerticalLayoutManager_ScrolledHorizontal(object sender, HorizontalScrollEventArgs e)
        {
            if (verticalLayoutManager.ScrollXPosition != e.ScrollXPosition)
            {
                gridView.ScrollBy(e.ActualScrollXPosition, 0);
            }
        }

        /// <summary>
        /// Same copying in the other direction, done only when the view model reports added rows.
        /// </summary>
        private void VerticalLayoutManager_ScrolledHorizontal(object sender, HorizontalScrollEventArgs e)
        {
            if (ViewModel.HasAddedRows)
            {
                if (addedRowsVerticalLayoutManager.ScrollXPosition != e.ScrollXPosition)
                {
                    addedRowsGrid.ScrollBy(e.ActualScrollXPosition, 0);
                }
            }
        }

        public void SetMoreContentIndicator(bool scrolledToEnd)
        {
            scrollIndicator.Visibility = scrolledToEnd ? ViewStates.Invisible : ViewStates.Visible;
        }

        /// <summary>
        /// A new Model rebuilds both grids, while new Rows only make the top grid's adapter reload.
        /// Both cases re-raise the selected-count properties so bindings read them again.
        /// SelectButtonText is copied to the select button only when that button is in this layout.
        /// </summary>
        private void ParentViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ViewModel.Parent.Model))
            {
                InitGrid();
                ViewModel.RaisePropertyChanged("SelectedRowsCount");
                ViewModel.RaisePropertyChanged("HasSelectedRowsCount");
            }
            if(e.PropertyName == nameof(ViewModel.Parent.Rows))
            {
                gridView.GetAdapter().NotifyDataSetChanged();
                ViewModel.RaisePropertyChanged("SelectedRowsCount");
                ViewModel.RaisePropertyChanged("HasSelectedRowsCount");
            }
            if (e.PropertyName == nameof(ViewModel.SelectButtonText))
            {
                var selectButton = FindViewById<Button>(Resource.Id.gridSelectButton);
                if(selectButton != null)
                {
                    selectButton.Text = ViewModel.SelectButtonText;
                }
            }
        }

    }
}
