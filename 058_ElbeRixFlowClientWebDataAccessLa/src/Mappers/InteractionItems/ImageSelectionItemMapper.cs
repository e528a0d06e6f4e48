/*
 * Maps an engine image selection item to a web control of selectable image cells and applies the
 * client's chosen indices back to the cells. Selection goes out twice, as IsSelected on each cell
 * and as the SelectedIndices array, but only SelectedIndices is read when mapping back.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls;
using System;
using System.Collections.Generic;
using System.Linq;

using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.InteractionItems
{
    public class ImageSelectionItemMapper : IMapper<InteractionItem, WebBaseControl>
    {
        public WebBaseControl MapFrom(InteractionItem from)
        {
            var inputItem = (ImageSelectionItem)from;

            return new ImageSelectionControl
            {
                MultiSelect = inputItem.Template.MultiSelect,
                Cells = MapCells(inputItem.Cells).ToArray(),
                SelectedIndices = inputItem.Cells.Where(c => c.IsSelected).Select(c => c.Index).ToArray(),
                Prompt = inputItem.Prompt,
                Type = "imageSelection"
            };
        }

        private List<WebSelectableImageCell> MapCells(IEnumerable<ImageSelectionItemCell> inputItemCells)
        {
            // A cell's Index becomes the web RowIndex, the same number that appears in
            // SelectedIndices.
            return inputItemCells.Select(c => new WebSelectableImageCell
            {
                IsSelected = c.IsSelected,
                RowIndex = c.Index,
                Text = c.Text,
                Url = c.Url
            }).ToList();
        }

        public void MapTo(WebBaseControl from, InteractionItem to)
        {
            var imageSelectionItem = (ImageSelectionItem)to;
            var imageSelectionControl = (ImageSelectionControl)from;

            // Every cell is reset from the list, so a cell absent from it is deselected; for
            // example, indices [0, 2] over cells 0, 1 and 2 select 0 and 2 and clear 1.
            foreach (var cell in imageSelectionItem.Cells)
            {
                cell.IsSelected = imageSelectionControl.SelectedIndices.Contains(cell.Index);
            }
        }

        public bool ShouldMapFrom(InteractionItem from)
        {
            return from is ImageSelectionItem;
        }

        public bool ShouldMapTo(WebBaseControl to)
        {
            return to is ImageSelectionControl;
        }
    }
}
