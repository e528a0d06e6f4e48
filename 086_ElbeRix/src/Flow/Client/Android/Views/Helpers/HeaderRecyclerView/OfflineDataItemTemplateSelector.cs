/*
 * Maps the home screen's suitcase, header and pending-handover view models to row layouts by
 * runtime "is" checks in a fixed order. An item matching several types gets the first layout, and
 * an unknown item gets 0. Only the home-screen header and the suitcase header count as headers.
 */
using ElbeRix.Flow.Client.Core.ViewModels;
using ElbeRix.Flow.Client.Core.ViewModels.Home;

namespace ElbeRix.Flow.Client.Android.Views.Helpers.HeaderRecyclerView
{
    public class OfflineDataItemTemplateSelector : IRecyclerViewTemplateSelector
    {
        public int GetLayoutForType(object item)
        {
            if (item is SuitCaseViewModel)
                return Resource.Layout.control_execution_suitcase_view_head_model_row;

            if (item is HomeScreenHeaderViewModel)
                return Resource.Layout.control_execution_home_header_row;

            if (item is SuitcaseHeaderViewModel)
                return Resource.Layout.control_execution_suitcase_header_row;

            if (item is PendingHandoverViewModel)
                return Resource.Layout.control_execution_pending_handover_row;

            if (item is PendingTransactionsHeaderViewModel)
                return Resource.Layout.control_execution_pending_transaction_header_row;

            if (item is PendingHandoverActionViewModel)
                return Resource.Layout.control_execution_pending_hand_over_action_layout;

            if (item is PendingHandoverButtonViewModel)
                return Resource.Layout.control_execution_pending_hand_over_action_button_row;
            
            return 0;
        }

        /// <summary>
        /// Of the items with header layouts above, PendingTransactionsHeaderViewModel falls through
        /// here and returns false.
        /// </summary>
        public bool IsHeader(object item)
        {
            if (item is HomeScreenHeaderViewModel)
                return true;

            if (item is SuitcaseHeaderViewModel)
                return true;
            
            return false;
        }
    }
}
