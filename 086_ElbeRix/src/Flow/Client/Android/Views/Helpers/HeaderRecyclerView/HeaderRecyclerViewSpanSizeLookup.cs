/*
 * Tells a GridLayoutManager how many columns each item spans: header items fill the whole row and
 * all other items take one column.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Support.V7.Widget;

namespace ElbeRix.Flow.Client.Android.Views.Helpers.HeaderRecyclerView
{
    public class HeaderRecyclerViewSpanSizeLookup : GridLayoutManager.SpanSizeLookup
    {
        private GridLayoutManager layoutManager;
        /// <summary>
        /// Held by reference. If the adapter replaces its list, SetItemsSource must be called with
        /// the new one, or positions will index the old list.
        /// </summary>
        private List<object> items;
        private IRecyclerViewTemplateSelector templateSelector;

        public HeaderRecyclerViewSpanSizeLookup(GridLayoutManager layoutManager, List<object> items, IRecyclerViewTemplateSelector templateSelector)
        {
            this.layoutManager = layoutManager;
            this.items = items;
            this.templateSelector = templateSelector;
        }

        public override int GetSpanSize(int position)
        {
            // With a span count of 3, a header at position 4 returns 3 and so starts its own row.
            // The Any check makes an empty list return 1.
            return items.Any() && templateSelector.IsHeader(items[position]) ? layoutManager.SpanCount : 1;
        }

        public void SetItemsSource(List<object> items)
        {
            this.items = items;
        }
    }
}
