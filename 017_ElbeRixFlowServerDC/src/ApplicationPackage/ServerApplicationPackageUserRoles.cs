using ElbeRix.Flow.Communication.DC.Administration;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.DC.ApplicationPackage
{
    /// <summary>
    /// Roles assigned to one user within one package, identified by package identifier and user
    /// login. UserRoles is not initialized here and can be null.
    /// </summary>
    public class ServerApplicationPackageUserRoles
    {
        /// <summary>
        /// Identifikátor balíčaku
        /// </summary>
        public Guid ApplicationPackageIdentifier { get; set; }

        /// <summary>
        /// Uživatel
        /// </summary>
        public string UserLogin { get; set; }

        /// <summary>
        /// Uživatelské role
        /// </summary>
        public List<SharedRoleTree> UserRoles { get; set; }
    }
}
