/*
 * RecyclerView item decoration for the grid control, built from an Android context and the grid's
 * view model; it declares fields for that model, the context and two paints.
 */
using Android.Content;
using Android.Graphics;
using Android.Support.V7.Widget;
using ElbeRix.Flow.Client.MvvmCross.ViewModels.Execution.Controls.GridView;

namespace ElbeRix.Flow.Client.Android.Views.Helpers.GridRecyclerView
{
    public class GridControlDecorator : RecyclerView.ItemDecoration
    {
        private readonly GridViewModel viewModel;
        private readonly Paint linePaint;
        private readonly Paint fillPaint;
        private readonly Context context;

        public GridControlDecorator(Context context, GridViewModel viewModel)
        {
        }
    }
}
