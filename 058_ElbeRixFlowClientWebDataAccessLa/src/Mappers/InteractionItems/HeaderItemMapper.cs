/*
 * Turns an engine header item into a display-only web header control tagged "header". ShouldMapTo
 * returns false for every control, so this mapper handles only the engine-to-web direction.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls;
using System;

using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.InteractionItems
{
    public class HeaderItemMapper : IMapper<InteractionItem, WebBaseControl>
    {
        private const string type = "header";

        public bool ShouldMapFrom(InteractionItem from)
        {
            return from is HeaderItem;
        }

        public bool ShouldMapTo(WebBaseControl to)
        {
            return false;
        }

        public WebBaseControl MapFrom(InteractionItem from)
        {
            var inputItem = (HeaderItem)from;

            // No prompt is set; the header text travels in Value.
            return new HeaderControl
            {
                Type = type,
                Value = inputItem.Text
            };
        }

        public void MapTo(WebBaseControl from, InteractionItem to)
        {
            throw new NotImplementedException();
        }
    }
}
