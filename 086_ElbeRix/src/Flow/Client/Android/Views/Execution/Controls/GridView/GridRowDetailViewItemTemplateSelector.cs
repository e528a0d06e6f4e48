/*
 * Picks the item layout for each cell in the row detail list from the runtime type of its view
 * model. No item is ever treated as a header.
 */
using Android.Widget;
using ElbeRix.Flow.Client.Android.Views.Helpers;
using ElbeRix.Flow.Client.Android.Views.Helpers.HeaderRecyclerView;
using ElbeRix.Flow.Client.MvvmCross.ViewModels.Execution.Controls.GridView;

namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls.GridView
{
    public class GridRowDetailViewItemTemplateSelector : IRecyclerViewTemplateSelector
    {
        /// <summary>
        /// The checks run in order and the first match wins, so a subclass of an earlier listed
        /// type gets that type's layout. Any other item, null included, gets the header cell
        /// layout.
        /// </summary>
        public int GetLayoutForType(object item)
        {
            if (item is GridRowDetailViewModel.TextCellViewModel)
            {
                return Resource.Layout.ExecutionGridRowDetailTextCellView;
            }
            if (item is GridRowDetailViewModel.NumericCellViewModel)
            {
                return Resource.Layout.ExecutionGridRowDetailNumericCellView;
            }
            if (item is GridRowDetailViewModel.ComputedCellViewModel)
            {
                return Resource.Layout.ExecutionGridRowDetailComputedCellView;
            }
            if (item is GridRowDetailViewModel.CheckboxCellViewModel)
            {
                return Resource.Layout.ExecutionGridRowDetailCheckboxCellView;
            }
            if (item is GridRowDetailViewModel.ValueListCellViewModel)
            {
                return Resource.Layout.ExecutionGridRowDetailValueListCellView;
            }
            return Resource.Layout.ExecutionGridRowDetailHeaderCellView;
        }

        public bool IsHeader(object item)
        {
            return false;
        }
    }
}
