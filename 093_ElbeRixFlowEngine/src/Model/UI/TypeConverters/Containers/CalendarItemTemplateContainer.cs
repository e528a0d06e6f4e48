/*
 * Bundles the settings of a calendar item. These are template strings for the underlining and
 * starring expressions, the start, end and selected dates, and the blocked and read-only dates,
 * plus trinket names, large and small text, blurb templates and the parent grid item template. The
 * constructor assigns every argument as passed, without validation, and the private setters keep
 * the values fixed afterwards.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers
{
    public class CalendarItemTemplateContainer
    {
        public CalendarItemTemplateContainer(
            TemplateString underliningExpression,
            TemplateString starringExpression,
            TemplateString startDate,
            TemplateString endDate,
            TemplateString blockedDates,
            TemplateString readonlyDates,
            TemplateString selectedDate,
            IEnumerable<string> specialTrinketNames,
            LocalizedTemplateString largeText,
            LocalizedTemplateString smallText,
            IEnumerable<SubTaskItemBlurbTemplate> blurbTemplates,
            GridItemTemplate parent
        )
        {
            UnderliningExpression = underliningExpression;
            StarringExpression = starringExpression;
            StartDate = startDate;
            EndDate = endDate;
            BlockedDates = blockedDates;
            ReadonlyDates = readonlyDates;
            SelectedDate = selectedDate;
            SpecialTrinketNames = specialTrinketNames;
            LargeText = largeText;
            SmallText = smallText;
            BlurbTemplates = blurbTemplates;
            Parent = parent;
        }

        public TemplateString UnderliningExpression { get; private set; }

        public TemplateString StarringExpression { get; private set; }

        public TemplateString StartDate { get; private set; }
        public TemplateString EndDate { get; private set; }
        public TemplateString BlockedDates { get; private set; }
        public TemplateString ReadonlyDates { get; private set; }
        public TemplateString SelectedDate { get; private set; }
        /// <summary>
        /// The sequence is stored by reference and not copied, so whoever enumerates it later sees
        /// the source as it is at that time.
        /// </summary>
        public IEnumerable<string> SpecialTrinketNames { get; private set; }
        public LocalizedTemplateString LargeText { get; private set; }
        public LocalizedTemplateString SmallText { get; private set; }
        public IEnumerable<SubTaskItemBlurbTemplate> BlurbTemplates { get; private set; }
        /// <summary>
        /// Unlike most containers here, the parent is a GridItemTemplate rather than a container
        /// type.
        /// </summary>
        public GridItemTemplate Parent { get; private set; }
    }
}
