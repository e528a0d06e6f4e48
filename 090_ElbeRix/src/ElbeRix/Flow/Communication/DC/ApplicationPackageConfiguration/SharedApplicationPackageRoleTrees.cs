/*
 * Lists the role trees of one application package, identified by both name and id; SharedRoleTrees
 * stays null until assigned.
 */
using ElbeRix.Flow.Communication.DC.Administration;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration
{
    public class SharedApplicationPackageRoleTrees
    {
        public string ApplicationPackageName { get; set; }
        public Guid ApplicationPackageId { get; set; }
        public List<SharedRoleTree> SharedRoleTrees { get; set; }
    }
}
