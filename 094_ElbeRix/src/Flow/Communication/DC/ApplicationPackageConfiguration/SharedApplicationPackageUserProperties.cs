/*
 * Pairs an application package's Guid and name with a list of SharedCustomUserProperty values.
 * Accessors pass values straight to and from their fields, and nothing is checked.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration
{
    public class SharedApplicationPackageUserProperties
    {
        private Guid applicationPackageId;

        private string applicationPackageName;

        public Guid ApplicationPackageId
        {
            get { return applicationPackageId; }
            set { applicationPackageId = value; }
        }

        public string ApplicationPackageName
        {
            get { return applicationPackageName; }
            set { applicationPackageName = value; }
        }

        /// <summary>
        /// No constructor creates this list, so it stays null until a caller assigns one.
        /// </summary>
        private List < ElbeRix.Flow.Communication.DC.Administration.SharedCustomUserProperty > userProperties;

        public List<ElbeRix.Flow.Communication.DC.Administration.SharedCustomUserProperty> UserProperties
        {
            get { return userProperties; }
            set { userProperties = value; }
        }
    }
}
