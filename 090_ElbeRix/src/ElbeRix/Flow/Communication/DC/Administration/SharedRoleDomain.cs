/*
 * Names a domain and the role trees it holds.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedRoleDomain
    {
        public IEnumerable<SharedRoleTree> RoleTrees { get; set; }

        public string Name { get; set; }
    }
}
