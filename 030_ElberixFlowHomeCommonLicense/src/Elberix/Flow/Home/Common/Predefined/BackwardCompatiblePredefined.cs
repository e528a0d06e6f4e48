/*
 * Holds one fixed GUID. The static constructor turns it into a string once, through the
 * ToShortGuid extension, before the class is first used, and every read returns that string.
 */
using Elberix.Framework.Common.Extensions;
using System;

namespace Elberix.Flow.Home.Common.Predefined
{
    public class BackwardCompatiblePredefined
    {
        static BackwardCompatiblePredefined()
        {
            InstallationLicenseKeyShortGuid = new Guid("1CFAED1A-E555-43F6-8446-41AC93A1CA0C").ToShortGuid();
        }

        public static string InstallationLicenseKeyShortGuid { get; }
    }
}
