/*
 * Computes InstallationLicenseKeyShortGuid once, in the static constructor, by passing a fixed
 * Guid through ToShortGuid. Every read returns that same string.
 */
using System;
using ElbeRix.Framework.Util;

namespace ElbeRix.Framework.Predefined
{
    public class BackwordCompatibilPredef
    {
        public static string InstallationLicenseKeyShortGuid { get; private set; }

        static BackwordCompatibilPredef()
        {
            InstallationLicenseKeyShortGuid = new Guid("1CFAED1A-E555-43F6-8446-41AC93A1CA0C").ToShortGuid();
        }
    }
}
