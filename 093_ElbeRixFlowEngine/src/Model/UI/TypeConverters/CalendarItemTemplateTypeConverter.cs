/*
 * Converts calendar item templates to and from versioned JSON. Seven template-string expressions
 * come first, then the list of special trinket names, the large and small localized texts, and the
 * blurb templates. The parent part works differently from the input-item converters. It is stored
 * under the key "p" as a nested known object of type GridItemTemplate: ToJson passes the calendar
 * template itself cast to that base type, and FromJson reads a GridItemTemplate back and hands it
 * to the container as the parent. The read and write sequences list the keys in the same order.
 */
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters
{
    public class CalendarItemTemplateTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;

        /// <summary>
        /// These are the short keys as they appear in the JSON; changing one stops payloads written
        /// with the old key from being read under the same version.
        /// </summary>
        private const string UNDERLINING_EXPRESSION_PROPERTY_NAME = "u";
        private const string STARRING_EXPRESSION_PROPERTY_NAME = "se";
        private const string START_DATE_PROPERTY_NAME = "sd";
        private const string END_DATE_PROPERTY_NAME = "ed";
        private const string BLOCKED_DAYS_PROPERTY_NAME = "bd";
        private const string READ_ONLY_DAYS_PROPERTY_NAME = "rd";
        private const string SELECTED_DATE_PROPERTY_NAME = "d";
        private const string SPECIAL_TRINKETS_PROPERTY_NAME = "st";
        private const string LARGE_TEXT_PROPERTY_NAME = "l";
        private const string SMALL_TEXT_PROPERTY_NAME = "s";
        private const string BLURBS_PROPERTY_NAME = "b";
        private const string PARENT_PROPERTY_NAME = "p";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);
            TemplateString underliningExpression = await reader.ReadKnownObject<TemplateString>(UNDERLINING_EXPRESSION_PROPERTY_NAME, context);
            // The key "se" holds the starring expression. This local calls it
            // mostSpecialExpression and passes it second to the container, which matches
            // StarringExpression in ToJson.
            TemplateString mostSpecialExpression = await reader.ReadKnownObject<TemplateString>(STARRING_EXPRESSION_PROPERTY_NAME, context);
            TemplateString startDate = await reader.ReadKnownObject<TemplateString>(START_DATE_PROPERTY_NAME, context);
            TemplateString endDate = await reader.ReadKnownObject<TemplateString>(END_DATE_PROPERTY_NAME, context);
            TemplateString blockedDaysExpression = await reader.ReadKnownObject<TemplateString>(BLOCKED_DAYS_PROPERTY_NAME, context);
            TemplateString readOnlyDays = await reader.ReadKnownObject<TemplateString>(READ_ONLY_DAYS_PROPERTY_NAME, context);
            TemplateString selectedDate = await reader.ReadKnownObject<TemplateString>(SELECTED_DATE_PROPERTY_NAME, context);
            // Trinket names are stored as a plain string array rather than as templates, so no
            // packing context is involved.
            var specialTrinketNames = reader.ReadStringArrayProperty(SPECIAL_TRINKETS_PROPERTY_NAME);
            LocalizedTemplateString largeText = await reader.ReadKnownObject<LocalizedTemplateString>(LARGE_TEXT_PROPERTY_NAME, context);
            LocalizedTemplateString smallText = await reader.ReadKnownObject<LocalizedTemplateString>(SMALL_TEXT_PROPERTY_NAME, context);
            // Decodes a collection of SubTaskItemBlurbTemplate values stored under one key, the
            // counterpart of WriteManyKnownAsync in ToJson.
            var blurbTemplates = await reader.ReadManyKnown<SubTaskItemBlurbTemplate>(BLURBS_PROPERTY_NAME, context);
            // The parent comes back as a complete GridItemTemplate object rather than a parent
            // container, and the calendar container receives it in that form.
            GridItemTemplate parentTemplate = await reader.ReadKnownObject<GridItemTemplate>(PARENT_PROPERTY_NAME, context);
            return new CalendarItemTemplate(new CalendarItemTemplateContainer(
                                            underliningExpression,
                                            mostSpecialExpression,
                                            startDate,
                                            endDate,
                                            blockedDaysExpression,
                                            readOnlyDays,
                                            selectedDate,
                                            specialTrinketNames,
                                            largeText,
                                            smallText,
                                            blurbTemplates,
                                            parentTemplate),
                                            context);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            CalendarItemTemplate calendarItemTemplate = (CalendarItemTemplate)canBeParsed;
            writer.WriteVersionTag(VERSION);
            await writer.WriteKnownObjectAsync(UNDERLINING_EXPRESSION_PROPERTY_NAME, calendarItemTemplate.UnderliningExpression, context);
            await writer.WriteKnownObjectAsync(STARRING_EXPRESSION_PROPERTY_NAME, calendarItemTemplate.StarringExpression, context);
            await writer.WriteKnownObjectAsync(START_DATE_PROPERTY_NAME, calendarItemTemplate.StartDate, context);
            await writer.WriteKnownObjectAsync(END_DATE_PROPERTY_NAME, calendarItemTemplate.EndDate, context);
            await writer.WriteKnownObjectAsync(BLOCKED_DAYS_PROPERTY_NAME, calendarItemTemplate.BlockedDaysExpression, context);
            await writer.WriteKnownObjectAsync(READ_ONLY_DAYS_PROPERTY_NAME, calendarItemTemplate.ReadOnlyDays, context);
            await writer.WriteKnownObjectAsync(SELECTED_DATE_PROPERTY_NAME, calendarItemTemplate.SelectedDate, context);
            // ToArray turns the names into the array form that WriteStringArrayProperty takes.
            writer.WriteStringArrayProperty(SPECIAL_TRINKETS_PROPERTY_NAME, calendarItemTemplate.SpecialTrinketNames.ToArray());
            await writer.WriteKnownObjectAsync(LARGE_TEXT_PROPERTY_NAME, calendarItemTemplate.LargeText, context);
            await writer.WriteKnownObjectAsync(SMALL_TEXT_PROPERTY_NAME, calendarItemTemplate.SmallText, context);
            await writer.WriteManyKnownAsync(BLURBS_PROPERTY_NAME, calendarItemTemplate.BlurbTemplates, context);
            // Passes this same object, typed as its GridItemTemplate base, as the parent under
            // "p"; this is the counterpart of the GridItemTemplate read in FromJson.
            await writer.WriteKnownObjectAsync(PARENT_PROPERTY_NAME, (GridItemTemplate)calendarItemTemplate, context);
        }
    }
}
