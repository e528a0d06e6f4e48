/*
 * Links a flow group, by Guid, to a list of integer role ids that starts empty rather than null.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace ElbeRix.Portal.Web.Models
{
    public class GroupRoleViewModel
    {
        #region Properties
        public Guid FlowGroupId { get; set; }
        public List<int> RoleIds { get; set; }
        #endregion
        public GroupRoleViewModel()
        {
            RoleIds = new List<int>();
        }
    }
}
