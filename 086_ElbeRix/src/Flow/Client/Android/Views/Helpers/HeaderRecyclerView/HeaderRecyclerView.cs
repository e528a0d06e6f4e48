/*
 * A RecyclerView that takes no focus itself, can reserve extra space below its last item, reports
 * size changes to its layout manager, and holds the click and long-click commands that adapters
 * copy into each view holder they create. Holders keep the command they were given, so these
 * commands should be set before the adapter starts creating views.
 */
using System.Drawing;
using System.Windows.Input;
using Android.Content;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Util;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Platform;

namespace ElbeRix.Flow.Client.Android.Views.Helpers.HeaderRecyclerView
{
    public class HeaderRecyclerView : RecyclerView
    {
        private ICommand itemClick;
        private ICommand itemLongClick;

        /// <summary>
        /// Chains to the three-argument constructor with a zero default style, which applies the
        /// same focus settings.
        /// </summary>
        public HeaderRecyclerView(Context context, IAttributeSet attrs)
            : this(context, attrs, 0)
        {
            Focusable  = false;
            // RevealOnFocusHint exists only from API level 25, so it is set only when the device
            // reports that level or higher.
            if ((int)Build.VERSION.SdkInt >= 25)
            {
                RevealOnFocusHint = false;
            }
        }

        public HeaderRecyclerView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Focusable  = false;
            if ((int) Build.VERSION.SdkInt >= 25)
            {
                RevealOnFocusHint = false;
            }
        }

        public bool UseExtraPaddingAtBottom { get; set; }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);

            // The padding is reapplied on every size change while the flag is on. Turning
            // clip-to-padding off lets items scroll through the padded area instead of being cut
            // off at its edge.
            if (UseExtraPaddingAtBottom)
            {
                SetClipToPadding(false);
                // Converts 62 dp to pixels with rounding: at density 2.0 this is 124 + 0.5, which
                // truncates to 124 px.
                SetPadding(0, 0, 0, (int)((Resources.DisplayMetrics.Density * 62f) + 0.5f));
            }

            // Only a layout manager that implements IRecyclerViewSizeChangedHandler is told the
            // new size. Any other manager is skipped by the null-conditional call.
            var l = GetLayoutManager() as IRecyclerViewSizeChangedHandler;
            l?.OnSizeChanged(new SizeF(w, h));
        }

        public ICommand ItemClick
        {
            get => itemClick;
            set
            {
                // Setting the same command again does nothing and logs no warning.
                if (itemClick == value)
                {
                    return;
                }

                // Holders created earlier keep their old command, so replacing a non-null command
                // only logs a warning.
                if (itemClick != null)
                {
                    MvxTrace.Warning("Changing ItemClick may cause inconsistencies where some items still call the old command.");
                }

                itemClick = value;
            }
        }

        public ICommand ItemLongClick
        {
            get => itemLongClick;
            set
            {
                if (itemLongClick == value)
                {
                    return;
                }

                if (itemLongClick != null)
                {
                    MvxTrace.Warning("Changing ItemClick may cause inconsistencies where some items still call the old command.");
                }

                itemLongClick = value;
            }
        }
    }
}
