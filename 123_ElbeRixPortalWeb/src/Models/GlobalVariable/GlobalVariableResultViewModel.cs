using System.Collections.Generic;

namespace ElbeRix.Portal.Web.Models.GlobalVariable
{
    /// <summary>
    /// Model holding the count of global variables and list of results.
    /// </summary>
    public class GlobalVariableResultViewModel
    {
        /// <summary>
        /// Starts GlobalVariables empty; Total is set separately and may differ from the list
        /// count.
        /// </summary>
        public GlobalVariableResultViewModel()
        {
            // GlobalVariables need not hold Total items.
            GlobalVariables = new List<GlobalVariableViewModel>();
        }

        /// <summary>
        /// Total count of global variables.
        /// </summary>
        public int Total { get; set; }

        /// <summary>
        /// List of global variables.
        /// </summary>
        public List<GlobalVariableViewModel> GlobalVariables { get; set; }
    }
}
