/*
 * Holds the large and small display text of a calendar row, both set only in the constructor and
 * privately settable.
 */
using System;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;

namespace ElbeRix.Flow.Engine.Runtime.UI.Calendar
{
    public class CalendarRow
    {
        GridRow gridRow;

        public CalendarRow(String largeText,
                           String smallText)
        {
            this.LargeText = largeText;
            this.SmallText = smallText;
        }

        public String LargeText { get; private set; }
        public String SmallText { get; private set; }

    }
}
