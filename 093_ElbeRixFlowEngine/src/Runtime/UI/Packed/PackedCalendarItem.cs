/*
 * Packed calendar item that builds on the packed grid item. It adds four expression containers, a
 * start, end and selected date, styling trinkets, large and small text containers and a list of
 * blurbs.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedCalendarItem : PackingContainer<PackedGridItem_>
    {
        /// <summary>
        /// The four expressions are kept as generic containers, so this type fixes none of their
        /// packed types.
        /// </summary>
        public PackingContainer UnderliningExpression
        {
            get;
            set;
        }

        public PackingContainer StarringExpression
        {
            get;
            set;
        }

        public PackingContainer BlockedDaysExpression
        {
            get;
            set;
        }

        public PackingContainer ReadOnlyDaysExpression
        {
            get;
            set;
        }

        /// <summary>
        /// The dates are held as PackedString, so their text format is decided by whatever code
        /// packs and reads them.
        /// </summary>
        public PackedString StartDate
        {
            get;
            set;
        }

        public PackedString EndDate
        {
            get;
            set;
        }

        public PackedString SelectedDate
        {
            get;
            set;
        }

        public PackingContainer StylingTrinkets
        {
            get;
            set;
        }

        public PackingContainer LargeText
        {
            get;
            set;
        }

        public PackingContainer SmallText
        {
            get;
            set;
        }

        public PackedList Blurbs
        {
            get;
            set;
        }
    }
}
