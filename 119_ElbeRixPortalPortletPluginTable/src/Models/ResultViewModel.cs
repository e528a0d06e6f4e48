/*
 * Result of a table query: Total, rows, column headers and groups. All three lists start empty;
 * PluginMappings fills Header from Headers and never maps Rows.
 */
using System.Collections.Generic;

namespace ElbeRix.Portal.PortletPlugin.Table.Models
{
    public class ResultViewModel
    {
        public ResultViewModel()
        {
            Rows = new List<RowViewModel>();
            Header = new List<HeaderViewModel>();
            Groups = new List<GroupViewModel>();
        }

        public int Total { get; set; }

        public List<RowViewModel> Rows { get; set; }

        public List<HeaderViewModel> Header { get; set; }

        public List<GroupViewModel> Groups { get; set; }
    }
}
