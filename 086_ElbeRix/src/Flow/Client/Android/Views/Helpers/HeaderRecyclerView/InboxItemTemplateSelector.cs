/*
 * Maps inbox view models to row layouts by runtime type and marks the header and calendar-filter
 * items as headers. The checks are "is" tests in a fixed order, so a subclass matches the first
 * listed type it derives from; any other item gets 0 and is not a header.
 */
using ElbeRix.Flow.Client.Core.ViewModels.Home;

namespace ElbeRix.Flow.Client.Android.Views.Helpers.HeaderRecyclerView
{
    public class InboxItemTemplateSelector : IRecyclerViewTemplateSelector
    {
        public int GetLayoutForType(object item)
        {
            if (item is InboxExecutionViewModel)
                return Resource.Layout.control_execution_inbox_row;

            if (item is InboxHeaderViewModel)
                return Resource.Layout.control_execution_inbox_header_row;

            if (item is InboxFilterCalendarViewModel)
                return Resource.Layout.control_execution_inbox_filter_calendar;
            
            return 0;
        }

        public bool IsHeader(object item)
        {
            if (item is InboxHeaderViewModel)
                return true;

            if (item is InboxFilterCalendarViewModel)
                return true;
            
            return false;
        }
    }
}
