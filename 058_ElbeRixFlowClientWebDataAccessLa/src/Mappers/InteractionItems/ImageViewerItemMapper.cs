/*
 * Sends an engine image viewer item to the web client as an "imageViewer" control that holds only
 * the image URI, with no prompt. MapTo accepts a matching control but writes nothing back to the
 * item.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls;
using System;

using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.InteractionItems
{
    public class ImageViewerItemMapper : IMapper<InteractionItem, WebBaseControl>
    {
        public WebBaseControl MapFrom(InteractionItem from)
        {
            var inputItem = (ImageViewerItem)from;

            return new ImageViewerControl
            {
                Uri = inputItem.URI,
                Type = "imageViewer"
            };
        }

        public void MapTo(WebBaseControl from, InteractionItem to)
        {
            // Nothing to do
        }

        public bool ShouldMapFrom(InteractionItem from)
        {
            return from is ImageViewerItem;
        }

        public bool ShouldMapTo(WebBaseControl to)
        {
            return to is ImageViewerControl;
        }
    }
}
