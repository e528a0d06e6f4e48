/*
 * Grid view model made of column definitions, rows, a Guid identity, add and delete permissions,
 * and selection settings. The constructor starts all three lists empty, so a new grid has no
 * columns, rows or selection rather than null lists.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.Grid;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Grid;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls
{
    public class GridControl : WebBaseControl
    {
        public List<WebGridColumn> Columns { get; set; }
        public List<WebGridRow> Rows { get; set; }
        public Guid Identity { get; set; }
        public bool AllowAdd { get; set; }
        public bool AllowDelete { get; set; }
        public bool IsSelectable { get; set; }
        public bool MultiSelect { get; set; }
        /// <summary>
        /// Selection is recorded as row identifier strings, not indices; nothing here limits the
        /// count when MultiSelect is false.
        /// </summary>
        public List<string> SelectedRowGuids { get; set; }

        public GridControl()
        {
            this.Columns = new List<WebGridColumn>();
            this.Rows = new List<WebGridRow>();
            this.SelectedRowGuids = new List<String>();
        }
    }
}
