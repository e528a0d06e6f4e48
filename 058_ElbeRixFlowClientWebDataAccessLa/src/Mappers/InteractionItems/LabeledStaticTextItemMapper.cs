/*
 * Presents an engine record field item as a read-only "labeledStaticText" control, copying its
 * label, text and large-font flag. ShouldMapTo returns false for every control, so only the
 * engine-to-web direction is handled here.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls;
using System;

using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.InteractionItems
{
    public class LabeledStaticTextItemMapper : IMapper<InteractionItem, WebBaseControl>
    {
        public bool ShouldMapFrom(InteractionItem from)
        {
            // Matches RecordFieldItem and any type derived from it.
            return from is RecordFieldItem;
        }

        public bool ShouldMapTo(WebBaseControl to)
        {
            return false;
        }

        public WebBaseControl MapFrom(InteractionItem from)
        {
            var inputItem = (RecordFieldItem)from;

            return new LabeledStaticTextControl
            {
                Type = "labeledStaticText",
                Value = inputItem.Text,
                Label = inputItem.Label,
                UseLargeFont = inputItem.UseLargeFont
            };
        }

        public void MapTo(WebBaseControl from, InteractionItem to)
        {
            throw new NotImplementedException();
        }
    }
}
