/*
 * Maps value-list grid cells to web value-list cells. The selected key becomes the value, and the
 * color follows the shared CELL- prefix rule. The options depend on whether the cell is read-only:
 * read-only cells get at most the selected option, editable cells get every entry in source order.
 * Mapping back to the engine is not supported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Grid;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.Grid.Cells
{
    public class WebGridValueListCellMapper : IMapper<GridCell, WebGridCell>
    {
        public bool ShouldMapFrom(GridCell from)
        {
            return GridCellExtensions.IsValueList(from);
        }

        public bool ShouldMapTo(WebGridCell to)
        {
            return false;
        }

        public WebGridCell MapFrom(GridCell from)
        {
            var valueList = GridCellExtensions.AsValueList(from);

            var color = from.ColumnColorStyle.Color;
            if (!from.ColumnColorStyle.UseLightColor)
            {
                color = "CELL-" + color;
            }

            var webGridValueListCell = new WebGridValueListCell
                {
                    Value = valueList.SelectedEntryKeyOrNull,
                    Color = color.ToUpper(),
                };

            // Without a value list, Options stays as the web cell was created.
            if (valueList.ValueListOrNull != null)
            {
                // Only the entry whose key equals the selected key is offered. If none matches,
                // for example because nothing is selected, no option is added.
                if (from.IsReadOnly)
                {
                    var valueListOption = valueList.ValueListOrNull.Where(v => v.Key == valueList.SelectedEntryKeyOrNull).Select(vl => new ValueListOption
                        {
                            Text = vl.DisplayText,
                            Value = vl.Key
                        }).FirstOrDefault();
                    if (valueListOption != null)
                    {
                        webGridValueListCell.Options.Add(valueListOption);
                    }
                }
                else
                {
                    // Editable cells replace Options with a new list sized to the entry count,
                    // then add one option per entry, with the display text as Text and the key as
                    // Value.
                    webGridValueListCell.Options = new List<ValueListOption>(valueList.ValueListOrNull.Count);
                    webGridValueListCell.Options.AddRange(valueList.ValueListOrNull.Select(vl => new ValueListOption
                        {
                            Text = vl.DisplayText,
                            Value = vl.Key
                        }));
                }
                                    
            }

            return webGridValueListCell;
        }

        public void MapTo(WebGridCell from, GridCell to)
        {
            throw new NotImplementedException();
        }
    }
}
