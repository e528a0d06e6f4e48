/*
 * Extends SharedRole with the Guid of an application package, kept as a plain stored value with no
 * checks.
 */
using System;
using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration
{
    public class SharedApplicationPackageRole : SharedRole
    {
        private Guid aplicationPackageID;

        public Guid ApplicationPackageID
        {
            get { return aplicationPackageID; }
            set { aplicationPackageID = value; }
        }
    }
}
