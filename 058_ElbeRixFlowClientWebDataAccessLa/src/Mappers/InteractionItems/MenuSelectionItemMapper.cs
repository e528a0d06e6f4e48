/*
 * Maps a menu selection item to a web menu control that lists each row's display text with its
 * position, and copies the chosen index back on return. The row positions are meant to line up
 * with SelectedIndex, which travels unchanged in both directions.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.InteractionItems
{
    public class MenuSelectionItemMapper : IMapper<InteractionItem, WebBaseControl>
    {
        private const string type = "menuSelection";

        public WebBaseControl MapFrom(InteractionItem from)
        {
            var source = (MenuSelectionItem)from;

            var rows = new List<MenuSelectionMenuRow>();

            // RowIndex is the zero-based position in source.Rows, so three rows get 0, 1 and 2,
            // regardless of any index the rows may carry themselves.
            int i = 0;
            foreach (var row in source.Rows)
            {
                var menuSelectionMenuRow = new MenuSelectionMenuRow
                {
                    DisplayText = row.DisplayText,
                    RowIndex = i
                };
                rows.Add(menuSelectionMenuRow);
                i++;
            }

            return new MenuSelectionControl
            {
                Prompt = source.Prompt,
                Rows = rows,
                SelectedIndex = source.SelectedIndex,
                Type = type,
                AllowEmptyOption = source.AllowEmptyOption,
                HasEmptyOption = source.HasEmptyOption
            };
        }

        /// <summary>
        /// Only SelectedIndex is written back to the engine item. The rows and the empty-option
        /// flags are not written back.
        /// </summary>
        public void MapTo(WebBaseControl from, InteractionItem to)
        {
            ((MenuSelectionItem)to).SelectedIndex = ((MenuSelectionControl)from).SelectedIndex;
        }

        public bool ShouldMapFrom(InteractionItem from)
        {
            return from is MenuSelectionItem;
        }

        public bool ShouldMapTo(WebBaseControl to)
        {
            return to is MenuSelectionControl;
        }
    }
}
