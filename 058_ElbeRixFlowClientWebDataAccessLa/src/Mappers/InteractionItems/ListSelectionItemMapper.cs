/*
 * Turns a list selection item into a grouped web list control and writes the user's choice back.
 * MapFrom copies each group's rows into web rows, adds a running position to each, and carries
 * over the prompt, multi-select flag and current selected indices. MapTo reads only
 * SelectedIndices from the returned control, so that is the only state a round trip changes on the
 * engine item.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.InteractionItems
{
    public class ListSelectionItemMapper : IMapper<InteractionItem, WebBaseControl>
    {
        public WebBaseControl MapFrom(InteractionItem from)
        {
            var source = (ListSelectionItem)from;

            var groups = new List<WebListRowGroup>();
            // A single counter serves all groups, so GroupRowIndex keeps rising across group
            // boundaries instead of restarting in each group.
            var groupRowIndex = 0;
            foreach (var group in source.Rows.Groups)
            {

                // Each row keeps its own RowIndex. The increment inside the projection runs
                // whenever the projected rows are enumerated.
                var rows =
                    group.Rows.Select(r => new WebSelectableListRow
                    {
                        GroupText = r.GroupText,
                        LargeText = r.LargeText,
                        RowIndex = r.RowIndex,
                        SmallText = r.SmallText,
                        Style = r.Style,
                        GroupRowIndex = ++groupRowIndex
                    });

                groups.Add(new WebListRowGroup(rows, group.Text));

            }
                                          


            // The type string "listSelection" is what tells the web client which control this is.
            return new ListSelectionControl
                {
                    MultiSelect = source.MultiSelect,
                    Prompt = source.Prompt,
                    SelectedIndices = source.Rows.SelectedIndices,
                    Groups = groups.ToArray(),
                    Type = "listSelection",
                    AutoShow = source.AutoShow,
                    AllowEmpty = source.AllowEmpty
                };
        }
       

        /// <summary>
        /// Only the selection goes back. Any change to rows or groups on the web side is ignored.
        /// </summary>
        public void MapTo(WebBaseControl from, InteractionItem to)
        {
            ((ListSelectionItem)to).Rows.SelectedIndices =
                ((ListSelectionControl)from).SelectedIndices;
        }
     

        public bool ShouldMapFrom(InteractionItem from)
        {
            return from is ListSelectionItem;
        }

        public bool ShouldMapTo(WebBaseControl to)
        {
            return to is ListSelectionControl;
       }
    }
}
