/*
 * Gathers, for one user login, role groups and custom user properties per application package, as
 * two separate lists.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration
{
    public class SharedApplicationPackageUserDetails
    {
        public string UserLogin{ get; set; }
        public List<SharedApplicationPackageRoleTrees> ApplicationPackagesRoleGroups { get; set; }
        public List<SharedApplicationPackageUserProperties> ApplicationPackagesWithUserProperties { get; set; }
    }
}
