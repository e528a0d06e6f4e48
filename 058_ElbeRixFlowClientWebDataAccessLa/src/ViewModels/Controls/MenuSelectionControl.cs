/*
 * Menu selection view model with its rows, one selected index, and settings for an empty entry and
 * that entry's text.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls
{
    public class MenuSelectionControl : WebBaseControl
    {
        public List<MenuSelectionMenuRow> Rows { get; set; }
        public Int32 SelectedIndex { get; set; }
        public bool AllowEmptyOption { get; set; }
        public bool HasEmptyOption { get; set; }
        public String EmptyOptionText { get; set; }
    }
}
