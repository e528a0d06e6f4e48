/*
 * Links a flow group, by Guid, to a list of integer tab ids that starts empty rather than null.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace ElbeRix.Portal.Web.Models
{
    public class GroupTabViewModel
    {
        #region Properties
        public Guid FlowGroupId { get; set; }
        public List<int> TabIds { get; set; }
        #endregion
        public GroupTabViewModel()
        {
            TabIds = new List<int>();
        }
    }
}
