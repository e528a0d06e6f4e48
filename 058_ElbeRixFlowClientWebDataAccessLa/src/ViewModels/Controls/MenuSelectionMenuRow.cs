/*
 * One menu entry: its display text and its row index.
 */
using System;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls
{
    public class MenuSelectionMenuRow
    {
        public String DisplayText { get; set; }
        public int RowIndex { get; set; }
    }
}
