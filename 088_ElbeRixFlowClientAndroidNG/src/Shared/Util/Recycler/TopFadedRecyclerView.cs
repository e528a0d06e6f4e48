/*
 * A RecyclerView whose bottom fading edge strength is zero, so any edge fading shows only at the
 * top. The handle constructor serves runtime-created instances, and the attribute constructor
 * serves layout inflation.
 */
using Android.Content;
using Android.Runtime;
using AndroidX.RecyclerView.Widget;
using Android.Util;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Util.Recycler
{
    public class TopFadedRecyclerView : RecyclerView
    {
        protected TopFadedRecyclerView(nint javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public TopFadedRecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected override float BottomFadingEdgeStrength => 0f;
    }
}
