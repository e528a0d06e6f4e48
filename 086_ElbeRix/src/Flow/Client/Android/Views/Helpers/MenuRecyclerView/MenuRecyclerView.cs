/*
 * A HeaderRecyclerView subtype for menus that adds no behavior of its own, and both of its
 * constructors pass straight through to the base class.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using ElbeRix.Flow.Client.Android.Helpers;
using ElbeRix.Flow.Client.Android.Views.Helpers.HeaderRecyclerView;

namespace ElbeRix.Flow.Client.Android.Views.Helpers.MenuRecyclerView
{
    public class MenuRecyclerView : HeaderRecyclerView.HeaderRecyclerView
    {
        public MenuRecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public MenuRecyclerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }
    }
}
