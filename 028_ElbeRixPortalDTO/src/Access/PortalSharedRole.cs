/*
 * One node of a role tree: each role may hold child roles, and Children stays null until set.
 */
using System.Collections.Generic;

namespace ElbeRix.Portal.DTO.Access
{
    public class PortalSharedRole
    {
        public string Path { get; set; }
        public string DisplayName { get; set; }
        public List<PortalSharedRole> Children { get; set; }
        public bool IsSelected { get; set; }
    }
}
