/*
 * Shapes the paged data returned by the Html endpoint: Result holds one page of rows plus a Total,
 * and each row is an ordered list of name/value pairs.
 */
using System.Collections.Generic;

namespace ElbeRix.Portal.PortletPlugin.Html.Models
{
    public class Result
    {
        public IList<RowViewModel> Rows { get; set; }
        public int Total { get; set; }

        public Result()
        {
            Rows = new List<RowViewModel>();
        }
    }

    public class RowDetailViewModel
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public class RowViewModel
    {
        public IList<RowDetailViewModel> Details { get; set; }

        public RowViewModel(IEnumerable<RowDetailViewModel> details)
        {
            // The List constructor copies the sequence, so later changes to the source do not
            // reach Details; a null sequence throws ArgumentNullException.
            Details = new List<RowDetailViewModel>(details);
        }
    }
}
