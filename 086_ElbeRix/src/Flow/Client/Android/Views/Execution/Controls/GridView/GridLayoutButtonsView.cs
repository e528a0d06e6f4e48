/*
 * A LinearLayout subclass with the context-and-attributes constructor, so layout XML can name it
 * as an element.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls.GridView
{
    public class GridLayoutButtonsView : LinearLayout
    {
        public GridLayoutButtonsView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }
    }
}
