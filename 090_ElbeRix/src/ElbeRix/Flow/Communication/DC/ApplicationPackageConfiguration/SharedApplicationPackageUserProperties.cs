/*
 * Lists custom user property values for one application package, identified by id and name;
 * UserProperties stays null until assigned.
 */
using ElbeRix.Flow.Communication.DC.Administration;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration
{
    public class SharedApplicationPackageUserProperties
    {
        public Guid ApplicationPackageId { get; set; }
        public string ApplicationPackageName { get; set; }
        public List<SharedCustomUserProperty> UserProperties { get; set; }
    }
}
