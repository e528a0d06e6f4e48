/*
 * Maps a time picker item to a web time picker control with its prompt, value and AllowEmpty flag.
 * On return it copies the chosen value back.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.InteractionItems
{
    public class TimePickerItemMapper : IMapper<InteractionItem, WebBaseControl>
    {
        private const string type = "timePicker";

        public bool ShouldMapFrom(InteractionItem from)
        {
            return from is TimePickerItem;
        }

        public bool ShouldMapTo(WebBaseControl to)
        {
            return to is TimePickerControl;
        }

        public WebBaseControl MapFrom(InteractionItem from)
        {
            var source = (TimePickerItem)from;
            return new TimePickerControl
            {
                Prompt = source.Prompt,
                Type = type,
                Value = source.Value,
                AllowEmpty = source.AllowEmpty
            };
        }

        /// <summary>
        /// Value is the only field written back. Both casts expect the types accepted by
        /// ShouldMapFrom and ShouldMapTo.
        /// </summary>
        public void MapTo(WebBaseControl from, InteractionItem to)
        {
            ((TimePickerItem)to).Value = ((TimePickerControl)from).Value;
        }
    }
}
