/*
 * Lists the custom properties of one application package, identified by both id and name;
 * CustomProperties stays null until assigned.
 */
using ElbeRix.Flow.Communication.DC.Administration;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration
{
    public class SharedApplicationPackageCustomProperty
    {
        public Guid ApplicationPackageId { get; set; }
        public string ApplicationPackageName { get; set; }
        public List<SharedCustomProperty> CustomProperties { get; set; }
    }
}
