/*
 * Result page of a table query: total count, rows, column headers and groups. All three lists are
 * created empty, so an empty result has empty lists rather than nulls.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Portal.Models
{
    public class ResultViewModel
    {
        public int Total { get; set; }
        public List<RowViewModel> Rows { get; set; }
        public List<HeaderViewModel> Headers { get; set; }
        public List<GroupViewModel> Groups { get; set; }
        public ResultViewModel()
        {
            Rows = new List<RowViewModel>();
            Headers = new List<HeaderViewModel>();
            Groups = new List<GroupViewModel>();
        }
    }
}
