using System.Collections.Generic;

namespace ElbeRix.Portal.Web.Models.Lov
{
    /// <summary>
    /// The model holding list of all LOVs in all portals the user has
    /// access to and the count of the LOVs.
    /// </summary>
    public class LovResultViewModel
    {
        /// <summary>
        /// Starts Lovs empty, so it is never null after construction; Total is set separately.
        /// </summary>
        public LovResultViewModel()
        {
            // Lovs need not hold Total items.
            Lovs = new List<LovViewModel>();
        }

        /// <summary>
        /// The total number of LOVs in all portals.
        /// </summary>
        public int Total { get; set; }

        /// <summary>
        /// The list of LOVs.
        /// </summary>
        public List<LovViewModel> Lovs { get; set; }
    }
}
