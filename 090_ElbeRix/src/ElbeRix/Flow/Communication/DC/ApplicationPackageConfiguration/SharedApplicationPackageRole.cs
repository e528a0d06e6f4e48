/*
 * Extends SharedRole with the id of the application package the role belongs to.
 */
using ElbeRix.Flow.Communication.DC.Administration;
using System;

namespace ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration
{
    public class SharedApplicationPackageRole : SharedRole
    {
        public Guid ApplicationPackageID { get; set; }
    }
}
