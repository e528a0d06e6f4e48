/*
 * Pairs a list of custom properties with the id and name of the application package they belong
 * to; every member is a plain stored value with no checks or links between them.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration
{
    public class SharedApplicationPackageCustomProperty
    {
        private Guid applicationPackageId;
        private string applicationPackageName;
        private List<SharedCustomProperty> customProperties;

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
        /// Starts as null until assigned, so check for null before enumerating; the setter stores
        /// the given list itself, so later changes to that list show here.
        /// </summary>
        public List<SharedCustomProperty> CustomProperties
        {
            get { return customProperties; }
            set { customProperties = value; }
        }
    }
}
