/*
 * Maps home screen view models to the layout resource used to display them, and marks which of
 * them are full-width headers.
 */
using ElbeRix.Flow.Client.Core.ViewModels.Home;

namespace ElbeRix.Flow.Client.Android.Views.Helpers.HeaderRecyclerView
{
    public class HomeViewItemTemplateSelector : IRecyclerViewTemplateSelector
    {
        /// <summary>
        /// The checks run in order and use is, so a subclass matches the first base type listed.
        /// Unknown items get 0.
        /// </summary>
        public int GetLayoutForType(object item)
        {
            if (item is StartableWorkflowViewModel)
            {
                return Resource.Layout.list_item_menu_workflow;
            }

            if (item is WorkflowCategoryViewModel)
            {
                return Resource.Layout.list_item_menu_workflow_category;
            }

            if (item is WorkflowMenuViewModel)
            {
                return Resource.Layout.list_item_list_menu;
            }

            if (item is InboxMenuItemViewModel)
            {
                return Resource.Layout.list_item_menu_workflow_inbox;
            }

            if (item is HomeScreenHeaderViewModel)
            {
                return Resource.Layout.list_item_menu_home_header;
            }

            return 0;
        }

        /// <summary>
        /// Only menu models and home screen header models are headers, and
        /// HeaderRecyclerViewSpanSizeLookup gives them the full row width.
        /// </summary>
        public bool IsHeader(object item)
        {
            if (item is WorkflowMenuViewModel)
            {
                return true;
            }

            if (item is HomeScreenHeaderViewModel)
            {
                return true;
            }

            return false;
        }
    }
}
