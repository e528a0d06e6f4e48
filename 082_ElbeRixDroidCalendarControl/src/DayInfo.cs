/*
 * Immutable display data for one day: its state, optional underline and asterisk colours, and
 * whether it is today.
 */
using Android.Graphics;
using ElbeRix.Droid.CalendarControl.Logic;

namespace ElbeRix.Droid.CalendarControl
{
    readonly struct DayInfo
    {
        public DayState State { get; }
        /// <summary>
        /// An empty Maybe means no underline is drawn in a colour.
        /// </summary>
        public Maybe<Color> UnderlinedColor { get; }
        public Maybe<Color> Asterisk { get; }
        public bool IsToday { get; }

        public DayInfo(DayState state, Maybe<Color> underlinedColor, Maybe<Color> asterisk, bool today)
        {
            State = state;
            UnderlinedColor = underlinedColor;
            Asterisk = asterisk;
            IsToday = today;
        }
    }
}
