/*
 * Carries the custom user property values of one user within one application package, identified
 * by the package identifier and the user login.
 */
using ElbeRix.Flow.Communication.DC.Administration;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.DC.ApplicationPackage
{
    /// <summary>
    /// UserProperties is not initialized here, so it stays null until assigned.
    /// </summary>
    public class ServerApplicationPackageUserProperties
    {
        /// <summary>
        /// Identifikátor balíčku
        /// </summary>
        public Guid ApplicationPackageIdentifier { get; set; }

        /// <summary>
        /// Uživatel
        /// </summary>
        public string UserLogin { get; set; }

        /// <summary>
        /// Uživatelské vlastnosti
        /// </summary>
        public List<SharedCustomUserProperty> UserProperties { get; set; }
    }
}
