/*
 * Converts an engine link item into a web link control with its large and small text, URI and link
 * type. ShouldMapTo returns false for every control, so links are handled only in the
 * engine-to-web direction.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls;
using System;

using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.InteractionItems
{
    public class LinkItemMapper : IMapper<InteractionItem, WebBaseControl>
    {
        private const string type = "link";

        public bool ShouldMapFrom(InteractionItem from)
        {
            return from is LinkItem;
        }

        public bool ShouldMapTo(WebBaseControl to)
        {
            return false;
        }

        public WebBaseControl MapFrom(InteractionItem from)
        {
            var inputItem = (LinkItem)from;

            return new LinkControl
            {
                LargeText = inputItem.LargeText,
                SmallText = inputItem.SmallText,
                IconPath = $"assets/images/{inputItem.Type.ToString().ToLower()}.png",
                Uri = inputItem.URI,
                Type = type,
                LinkType = inputItem.Type.ToString()
            };
        }

        public void MapTo(WebBaseControl from, InteractionItem to)
        {
            throw new NotImplementedException();
        }
    }
}
