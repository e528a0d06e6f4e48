/*
 * Forwards page scroll-state changes and page selections from a ViewPager to the owning
 * CalendarControl, and ignores scroll progress.
 */
using Android.Runtime;
using AndroidX.ViewPager.Widget;

namespace ElbeRix.Droid.CalendarControl
{
    public class PageChangeListener : Java.Lang.Object, ViewPager.IOnPageChangeListener
    {
        private readonly CalendarControl _control;
        public PageChangeListener(CalendarControl control)
        {
            _control = control;
        }

        public void OnPageScrollStateChanged(int state)
        {
            _control.OnPageScrollStateChanged(state);
        }

        public void OnPageSelected(int position)
        {
            _control.OnPageSelected(position);
        }

        /// <summary>
        /// Scroll offsets are not used, so this callback is left empty.
        /// </summary>
        public void OnPageScrolled(int position, float positionOffset,
            int positionOffsetPixels) { }
    }
}
