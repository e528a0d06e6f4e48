/*
 * Stands in for a location input, which the web client does not support, with a placeholder
 * control. On return it clears the item's value instead of reading anything from the control.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.InteractionItems
{
    public class LocationInputItemMapper : IMapper<InteractionItem, WebBaseControl>
    {
        private const string type = "unsupported";
        /// <summary>
        /// ShouldMapTo matches on this prompt, which tells this placeholder apart from other
        /// NotSupportedControl instances, such as the signature one.
        /// </summary>
        private const string prompt = "LocationInput";

        public WebBaseControl MapFrom(InteractionItem from)
        {
            return new NotSupportedControl
            {
                Prompt = prompt,
                Type = type
            };
        }

        /// <summary>
        /// The incoming control is not read. The item's value is always set to an empty string.
        /// </summary>
        public void MapTo(WebBaseControl from, InteractionItem to)
        {
            ((LocationInputItem)to).Value = string.Empty;
        }

        public bool ShouldMapFrom(InteractionItem from)
        {
            return from is LocationInputItem;
        }

        public bool ShouldMapTo(WebBaseControl to)
        {
            return to is NotSupportedControl && to.Prompt == prompt;
        }
    }
}
