/*
 * Turns engine date picker items into web date controls that carry the date as text, and parses
 * that text back into the item's DateTime. Both directions use the invariant "yyyy-MM-dd" form
 * (four-digit year, two-digit month and day), so the text the client receives is the text MapTo
 * expects.
 */
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls;
using System;
using System.Globalization;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.InteractionItems
{
    public class DatePickerItemMapper : IMapper<InteractionItem, WebBaseControl>
    {
        private const string type = "dateTime";

        public bool ShouldMapFrom(InteractionItem from)
        {
            return from is DatePickerItem;
        }

        public bool ShouldMapTo(WebBaseControl to)
        {
            return to is DatePickerControl;
        }

        public WebBaseControl MapFrom(InteractionItem from)
        {
            var inputItem = (DatePickerItem)from;

            return new DatePickerControl
            {
                Prompt = inputItem.Prompt,
                Type = type,
                Value = inputItem.AllowEmpty && inputItem.Value == default(DateTime)
                    ? string.Empty
                    : inputItem.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                AllowEmpty = inputItem.AllowEmpty
            };
        }

        public void MapTo(WebBaseControl from, InteractionItem to)
        {
            var datePickerControl = (DatePickerControl)from;
            var datePickerInput = (DatePickerItem)to;

            // Empty, null or differently shaped text fails the exact parse, which leads to the
            // reset or the exception below.
            if (!DateTime.TryParseExact(datePickerControl.Value, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime updatedDate))
            {
                if (datePickerInput.AllowEmpty)
                {
                    datePickerInput.Value = default;
                    return;
                }

                throw new FormatException("Invalid date format.");
            }
            
            datePickerInput.Value = updatedDate;

        }
    }
}
