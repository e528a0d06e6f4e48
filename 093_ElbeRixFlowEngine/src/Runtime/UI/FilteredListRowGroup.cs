using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Runtime.UI {
    /// <summary>
    /// A subset of <see cref="SelectableListRow"/> collected into a group used by
    /// <see cref="FilteredListRowGroupCollection"/>.
    /// </summary>
    public class FilteredListRowGroup : ListRowGroup<SelectableListRow> {        
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="rows"></param>
        public FilteredListRowGroup(string text, IEnumerable<SelectableListRow> rows, int group) 
        : base(text, rows, group) { }
    }
}
