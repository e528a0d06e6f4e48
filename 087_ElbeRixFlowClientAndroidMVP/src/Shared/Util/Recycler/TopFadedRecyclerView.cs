/*
 * RecyclerView variant that turns off the bottom fading edge, leaving only the top edge able to
 * fade.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using AndroidX.RecyclerView.Widget;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Util.Recycler {
    public class TopFadedRecyclerView : RecyclerView {
        /// <summary>
        /// Runtime constructor for wrapping an existing Java object.
        /// </summary>
        protected TopFadedRecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) {
        }

        /// <summary>
        /// Constructor used when the view is inflated from a layout with XML attributes.
        /// </summary>
        public TopFadedRecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>
        /// A strength of 0 draws no fade at the bottom edge.
        /// </summary>
        protected override float BottomFadingEdgeStrength => 0f;
    }
}
