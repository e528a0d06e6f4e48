/*
 * Result shape that carries a row count and rows under the names count and result; result starts
 * empty.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Portal.Models
{
    public class SyncfusionResultViewModel
    {
        public int count { get; set; }
        public List<RowViewModel> result { get; set; }
        public SyncfusionResultViewModel()
        {
            result = new List<RowViewModel>();
        }
    }
}
