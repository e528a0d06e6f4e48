/*
 * Names a tree of shared roles and holds its top-level roles, with Roles left null until assigned.
 */
using System.Collections.Generic;

namespace ElbeRix.Portal.DTO.Access
{
    public class PortalSharedRoleTree
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public bool InheritChildren { get; set; }
        public List<PortalSharedRole> Roles { get; set; }

    }
}
