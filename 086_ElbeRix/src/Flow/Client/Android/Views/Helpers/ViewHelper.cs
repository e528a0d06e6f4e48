/*
 * Extension that flattens a view tree. A non-group yields only itself; a group yields, for each
 * child, itself and then that child's results, so a group g with leaves c1, c2 gives [g, c1, g,
 * c2].
 */
using System.Collections.Generic;
using Android.Views;

namespace ElbeRix.Flow.Client.Android.Views.Helpers
{
    public static class ViewHelper
    {
        public static IEnumerable<View> GetAllChildren(this View v)
        {
            if (!(v is ViewGroup))
            {
                return new List<View>() { v };
            }

            List<View> result = new List<View>();
            ViewGroup vg = (ViewGroup)v;
            for (int i = 0; i < vg.ChildCount; i++)
            {
                View child = vg.GetChildAt(i);

                List<View> viewArrayList = new List<View>(){ v };
                viewArrayList.AddRange(GetAllChildren(child));

                result.AddRange(viewArrayList);
            }
            return result;
        }
    }
}
