/*
 * Carries one application package's name and Guid together with a list of shared role trees. Every
 * property reads and writes its backing field directly, with no validation, so the list may stay
 * null and the Guid may be Guid.Empty.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration
{
    public class SharedApplicationPackageRoleTrees
    {
        private string applicationPackageName;

        private Guid applicationPackageId;

        private List < ElbeRix.Flow.Communication.DC.Administration.SharedRoleTree > sharedRoleTrees;

        public string ApplicationPackageName
        {
            get { return applicationPackageName; }
            set { applicationPackageName = value; }
        }

        public Guid ApplicationPackageId
        {
            get { return applicationPackageId; }
            set { applicationPackageId = value; }
        }

        public List<ElbeRix.Flow.Communication.DC.Administration.SharedRoleTree> SharedRoleTrees
        {
            get { return sharedRoleTrees; }
            set { sharedRoleTrees = value; }
        }
    }
}
