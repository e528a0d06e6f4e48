/*
 * Supplies a ViewPager with one HomeTabletViewMenuPage fragment per workflow menu, and all pages
 * share one template selector.
 */
using Android.Support.V4.App;
using Java.Lang;
using ElbeRix.Flow.Client.Android.Views.Helpers.HeaderRecyclerView;
using ElbeRix.Flow.Client.Core.ViewModels.Home;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Client.Android.Views.Helpers.HomeTabletViewPager
{
    public class HomeTabletViewPagerAdapter : FragmentStatePagerAdapter
    {
        private List<WorkflowMenuViewModel> menus;
        private readonly IRecyclerViewTemplateSelector templateSelector;

        public HomeTabletViewPagerAdapter(FragmentManager fragmentManager) : base(fragmentManager)
        {
            menus = new List<WorkflowMenuViewModel>();
            templateSelector = new HomeViewItemTemplateSelector();
        }

        public override int Count => menus.Count;

        /// <summary>
        /// PositionNone marks every existing page as gone. After NotifyDataSetChanged, the pager
        /// therefore rebuilds all fragments from the current menus instead of keeping stale pages.
        /// </summary>
        public override int GetItemPosition(Object objectValue)
        {
            return PositionNone;
        }

        public override Fragment GetItem(int position)
        {
            return new HomeTabletViewMenuPage()
            {
                TemplateSelector = templateSelector,
                ViewModel = menus[position]
            };
        }

        public void UpdateMenus(IEnumerable<WorkflowMenuViewModel> newMenus)
        {
            // Copies the menus into a new list before notifying, so the pager sees the new count
            // and contents together.
            menus = newMenus.ToList();

            NotifyDataSetChanged();
        }
    }
}
