/*
 * Selectable list view model with groups of rows; selected rows are kept as a set of ints, so
 * adding the same index twice stores it once.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls
{
    public class ListSelectionControl : WebBaseControl
    {
        public bool MultiSelect { get; set; }
        public bool AutoShow { get; set; }
        public bool AllowEmpty { get; set; }
        public WebListRowGroup[] Groups { get; set; }
        public HashSet<int> SelectedIndices { get; set; }
    }
}
