using NServiceKit.ServiceHost;
using System.Collections.Generic;

namespace ElbeRix.Portal.Web.Models
{
    /// <summary>
    /// Request for saving the tabs assigned to a flow role path.
    /// </summary>
    [Route("/saveGroupTab")]
    public class SaveGroupTabRequest
    {
        /// <summary>
        /// Starts TabIds empty, so a body without tab ids leaves an empty list rather than null.
        /// </summary>
        public SaveGroupTabRequest()
        {
            TabIds = new List<int>();
        }

        /// <summary>
        /// Gets or sets the role path.
        /// </summary>
        public string RolePath { get; set; }

        /// <summary>
        /// Gets or sets the ids of the tabs.
        /// </summary>
        public List<int> TabIds { get; set; }
    }
}
