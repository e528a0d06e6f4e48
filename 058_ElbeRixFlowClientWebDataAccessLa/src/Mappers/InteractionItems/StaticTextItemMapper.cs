/*
 * Maps a static text item to a read-only web text control. It is one-way: ShouldMapTo returns
 * false, so a caller that checks it first will not pick this mapper for a returned control.
 */
using System;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.InteractionItems
{
    public class StaticTextItemMapper : IMapper<InteractionItem, WebBaseControl>
    {
        private const string type = "staticText";

        public bool ShouldMapFrom(InteractionItem from)
        {
            return from is StaticTextItem;
        }

        public bool ShouldMapTo(WebBaseControl to)
        {
            return false;
        }

        public WebBaseControl MapFrom(InteractionItem from)
        {
            var source = (StaticTextItem)from;
            // The item's Text goes into the control's Value, and no prompt is set.
            return new StaticTextControl
                {
                    Type = type,
                    Value = source.Text
                };
        }

        public void MapTo(WebBaseControl from, InteractionItem to)
        {
            throw new NotImplementedException();
        }
    }
}
