/*
 * Lays out a grid of selectable images when it is attached to a window. It finds its recycler
 * view, subscribes weakly to the view model, and sizes the images from the screen. Then it builds
 * a horizontal grid and pushes the view model's cells into a new adapter. Detaching clears the
 * subscriptions. Each re-attach repeats the whole setup, including a new adapter.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using ElbeRix.Flow.Client.Android.Helpers;
using ElbeRix.Flow.Client.Android.ExecutionManager.Activities;
using ElbeRix.Flow.Client.Android.Views.Helpers.HeaderRecyclerView;
using ElbeRix.Flow.Client.MvvmCross.Helpers;
using ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls;
using ElbeRix.Flow.Client.Android.ExecutionManager.Templates;
using System.ComponentModel;
using Android.Support.V7.Widget;

namespace ElbeRix.Flow.Client.Android.Views.Execution.ImageSelection
{
    public class ImageSelectionView : LinearLayout
    {
        /// <summary>
        /// Found by id on attach, so the layout must contain imagesListView.
        /// </summary>
        HeaderRecyclerView imageSelectionRecyclerView;
        public ImageSelectionViewModel ViewModel { get; set; }

        /// <summary>
        /// Holds the weak property-changed subscription, which is released in OnDetachedFromWindow.
        /// </summary>
        WeakSubscriptionCollection subscriptions = new WeakSubscriptionCollection();

        public ImageSelectionView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();

            imageSelectionRecyclerView = FindViewById<HeaderRecyclerView>(Resource.Id.imagesListView);

            // ViewModel must be set before the view is attached. If it is null, the cast and
            // subscribe fail.
            subscriptions.Add(((INotifyPropertyChanged)ViewModel).WeakSubscribe(ViewModel_PropertyChanged));

            InitImageSelection();
        }

        private void InitImageSelection()
        {
            // The view's context must be a MainExecutionActivity, or this cast throws.
            var bindingContext = ((MainExecutionActivity)Context).BindingContext;
       
            var columnCount = 1;
            // Max image width: 150 DP
            var imageCount = ViewModel.Cells.Count();
            var displayMetrics = Context.Resources.DisplayMetrics;
            // Converts pixels to dp. For example, 1080 px at density 2.75 gives 392 dp.
            var displayMetricsWidthInDp = (int)(Context.Resources.DisplayMetrics.WidthPixels / displayMetrics.Density);
            var displayMetricsHeightInDp = (int)(Context.Resources.DisplayMetrics.HeightPixels / displayMetrics.Density);
            var imageWidth = 150;
            // Narrow screens under 350 dp wide use 120 dp images instead of 150 dp.
            if(displayMetricsWidthInDp<350)
            {
                imageWidth = 120;
            }
            // This is 75% of the width, truncated: 150 gives 112, and 120 gives 90.
            var imagePadding = (int)(imageWidth - imageWidth * 0.25);
            var totalImageWidth = ViewModel.Cells.Count() * imageWidth;
            // If every image fits across the screen, for example 2 × 150 = 300 < 392, one row is
            // enough.
            if(totalImageWidth< displayMetricsWidthInDp)
            {
                columnCount = 1;
            }
            else
            {
                // Otherwise rows fill the screen height: 640 dp tall with 150-wide images gives
                // 640 / 262 = 2 rows. A height under the divisor still gives 1 row.
                columnCount = Math.Max(1, (int)displayMetricsHeightInDp / (imagePadding + 150));
            }
            
            // In a horizontal grid the span count is the number of rows, and the list scrolls
            // sideways.
            imageSelectionRecyclerView.SetLayoutManager(new GridLayoutManager(Context, columnCount, GridLayoutManager.Horizontal, false));
            var imageSelectionTemplateSelector = new ImageSelectionTemplateSelector();
            // The dp sizes are converted to pixels here. At density 2.75, 150 becomes 412 and 112
            // becomes 308.
            var imageSelectionRecyclerViewAdapter = new ImageSelectionRecyclerViewAdapter(bindingContext, imageSelectionTemplateSelector, imageSelectionRecyclerView, (int)(imageWidth * displayMetrics.Density), (int)(imagePadding * displayMetrics.Density));
           
            imageSelectionRecyclerView.SetAdapter(imageSelectionRecyclerViewAdapter);
            // The cells are supplied after the adapter is attached to the recycler view.
            imageSelectionRecyclerViewAdapter.UpdateItemSource(ViewModel.Cells);
        }

        /// <summary>
        /// Returns the raw screen size in pixels as (width, height), truncated to integers.
        /// </summary>
        private Tuple<int, int> GetScreenWidthAndHeight()
        {
            var displayMetrics = Context.Resources.DisplayMetrics;
            float screenHeight = displayMetrics.HeightPixels;
            float screenWidth = displayMetrics.WidthPixels;

            return new Tuple<int, int>((int)screenWidth, (int)screenHeight);
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();

            // Ends the view-model subscription so the detached view no longer receives property
            // changes.
            subscriptions.Clear();
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            
        }
    }
}
