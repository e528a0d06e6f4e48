/*
 * Groups two per-package lists under one user login: role trees, and custom user properties. Each
 * entry carries its own package Guid and name.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration
{
    public class SharedApplicationPackageUserDetails
    {
        private string userLogin;

        /// <summary>
        /// Nothing here links this list to the user-properties list, so callers pair entries across
        /// the two by comparing each entry's ApplicationPackageId or name.
        /// </summary>
        private List < SharedApplicationPackageRoleTrees > applicationPackagesRoleGroups;

        private List < SharedApplicationPackageUserProperties > applicationPackagesWithUserProperties;

        public string UserLogin
        {
            get { return userLogin; }
            set { userLogin = value; }
        }

        public List<SharedApplicationPackageRoleTrees> ApplicationPackagesRoleGroups
        {
            get { return applicationPackagesRoleGroups; }
            set { applicationPackagesRoleGroups = value; }
        }

        public List<SharedApplicationPackageUserProperties> ApplicationPackagesWithUserProperties
        {
            get { return applicationPackagesWithUserProperties; }
            set { applicationPackagesWithUserProperties = value; }
        }
    }
}
