/*
 * Pairs an integer Total with a list of flow groups that starts empty rather than null.
 */
using System.Collections.Generic;

namespace ElbeRix.Portal.Web.Models
{
    public class FlowGroupResultViewModel
    {
        public int Total { get; set; }
        public List<FlowGroupViewModel> Groups { get; set; }

        public FlowGroupResultViewModel()
        {
            Groups = new List<FlowGroupViewModel>();
        }
    }
}
