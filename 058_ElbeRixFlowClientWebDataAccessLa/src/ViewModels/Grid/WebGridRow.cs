/*
 * One grid row: its list of cells, an id string, a GridRowState, a selection flag and a style
 * string; the constructor starts Cells as an empty list.
 */
using ElbeRix.Flow.Engine.Runtime.UI.Grid;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Grid
{
    public class WebGridRow
    {
        public WebGridRow()
        {
            Cells = new List<WebGridCell>();
        }

        public List<WebGridCell> Cells { get; set; }
        public string Id { get; set; }
        public GridRowState State { get; set; }
        public bool IsSelected { get; set; }
        public string Style { get; set; }
    }
}
