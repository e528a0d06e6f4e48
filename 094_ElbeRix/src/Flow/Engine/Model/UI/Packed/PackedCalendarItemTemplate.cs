/*
 * Holds the packed settings of a calendar item: four expressions for underlined, starred, blocked
 * and read-only days, a start, end and selected date, a list of styling trinket names, large and
 * small text, and a packed list of blurbs. Each property stores and returns its field reference
 * unchanged, so a member left unset reads back as null and callers must allow for that.
 */
using System.Collections.Generic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
    /// <summary>
    /// The type argument is PackedGridItemTemplate. That template is typed by
    /// PackedInputInteractionItemTemplate, which in turn is typed by PackedInteractionItemTemplate,
    /// so the calendar sits at the end of that chain of packed templates.
    /// </summary>
    public class PackedCalendarItemTemplate : PackingContainer<PackedGridItemTemplate>
    {
        private PackingContainer underliningExpression;
        private PackingContainer starringExpression;
        private PackingContainer blockedDaysExpression;
        private PackingContainer readOnlyDaysExpression;
        private PackingContainer startDate;
        private PackingContainer endDate;
        private PackingContainer selectedDate;
        /// <summary>
        /// Unlike the container-typed members around it, this member is typed as a PackedObject
        /// that wraps a list of strings.
        /// </summary>
        private PackedObject<List<string>> stylingTrinketNames;
        private PackingContainer largeText;
        private PackingContainer smallText;
        private PackedList blurbs;

        public PackingContainer UnderliningExpression
        {
            get => underliningExpression;
            set => underliningExpression = value;
        }

        public PackingContainer StarringExpression
        {
            get => starringExpression;
            set => starringExpression = value;
        }

        public PackingContainer BlockedDaysExpression
        {
            get => blockedDaysExpression;
            set => blockedDaysExpression = value;
        }

        public PackingContainer ReadOnlyDaysExpression
        {
            get => readOnlyDaysExpression;
            set => readOnlyDaysExpression = value;
        }

        public PackingContainer StartDate
        {
            get => startDate;
            set => startDate = value;
        }

        public PackingContainer EndDate
        {
            get => endDate;
            set => endDate = value;
        }
        
        public PackingContainer SelectedDate
        {
            get => selectedDate;
            set => selectedDate = value;
        }

        public PackedObject<List<string>> StylingTrinketNames
        {
            get => stylingTrinketNames;
            set => stylingTrinketNames = value;
        }

        public PackingContainer LargeText
        {
            get => largeText;
            set => largeText = value;
        }

        public PackingContainer SmallText
        {
            get => smallText;
            set => smallText = value;
        }

        /// <summary>
        ///     Optional list of small text blurbs with a trinket characters (^n) that indicate where to display the text
        ///     provided
        /// </summary>
        public PackedList Blurbs
        {
            get => blurbs;
            set => blurbs = value;
        }
    }
}
