/*
 * Turns an engine list presentation item into a read-only web list control made of row groups,
 * each labelled with its group's Text. Rows are copied field by field into WebSelectableListRow
 * objects, and MapTo writes nothing back.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls;
using System;
using System.Collections.Generic;
using System.Linq;

using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.InteractionItems
{
    public class ListPresentationItemMapper : IMapper<InteractionItem, WebBaseControl>
    {
        public WebBaseControl MapFrom(InteractionItem from)
        {
            var inputItem = (ListPresentationItem)from;
            var listGroups = new List<WebListRowGroup>();
            // The explicit cast in foreach throws InvalidCastException if a group is not a
            // ListRowGroup of NonSelectableListRow.
            foreach (ListRowGroup<NonSelectableListRow> row in inputItem.Groups)
            {
                // Row order and each RowIndex come through unchanged, along with each row's style
                // and hyperlink.
                var item = new WebListRowGroup(row.Rows.Select(r => new WebSelectableListRow {
                    GroupText = r.GroupText,
                    LargeText = r.LargeText,
                    RowIndex = r.RowIndex,
                    SmallText = r.SmallText,
                    Style = r.Style,
                    Hyperlink = r.Hyperlink
                }), row.Text);
                listGroups.Add(item);
            }
            return new ListPresentationControl
            {
                Prompt = inputItem.Prompt,
                Groups = listGroups.ToArray(),
                Type = "listPresentation"
            };
        }

        public void MapTo(WebBaseControl from, InteractionItem to)
        {
            // Nothing to do
        }

        public bool ShouldMapFrom(InteractionItem from)
        {
            return from is ListPresentationItem;
        }

        public bool ShouldMapTo(WebBaseControl to)
        {
            return to is ListPresentationControl;
        }
    }
}
