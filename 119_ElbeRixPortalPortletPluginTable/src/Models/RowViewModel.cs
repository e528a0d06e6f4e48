/*
 * One result row, stored as a string-keyed dictionary of cell values.
 */
using System.Collections.Generic;

namespace ElbeRix.Portal.PortletPlugin.Table.Models
{
    public class RowViewModel : Dictionary<string, object>
    {
        public RowViewModel() { }
    }
}
