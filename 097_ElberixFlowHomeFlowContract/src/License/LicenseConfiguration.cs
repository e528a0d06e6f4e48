/*
 * Fixed file names and count constants for licensing, plus helpers that build usage file names for
 * a year and month taken from the local clock.
 */
using System;

namespace Elberix.FlowHome.Flow.Contract.License
{
    public class LicenseConfiguration
    {
        public const int ALL_LICENSE_USAGES = 4;
        public const int RANDOM_LICENSE_USAGES = 3;
        public const int DEMO_LICENSE_EXPIRATION_DAYS = 14;
        public const string LICENSE_FILENAME_PREFIX = "License";
        public const string LICENSE_FILENAME_EXTENSION = ".FlowLicense";
        public const string LICENSE_USAGE_FILE_PREFIX = "UsageFile";
        public const string LICENSE_USAGE_FILE_EXTENSION = ".LicenseUsage";
        public const string LICENSE_USAGE_FILE_DASH = "-";
        public const string OFFICE_LICENSE_FILENAME_EXTENSION = ".OfficeLicense";

        public static string LicenseFileName => LICENSE_FILENAME_PREFIX + LICENSE_FILENAME_EXTENSION;

        /// <summary>
        /// Built from DateTime.Now, so the name changes when the local month changes.
        /// </summary>
        public static string CurrentLicenseUsageFileName => GetLicenseUsageFileName(DateTime.Now.Year, DateTime.Now.Month);

        public static string PreviousLicenseUsageFileName
        {
            get
            {
                DateTime now = DateTime.Now;
                // In January, AddMonths(-1) rolls the year back, so the previous name then uses
                // month 12 of the prior year.
                now = now.AddMonths(-1);
                int year = now.Year;
                now = DateTime.Now;
                now = now.AddMonths(-1);
                int month = now.Month;
                return GetLicenseUsageFileName(year, month);
            }
        }

        /// <summary>
        /// Year and month are written without padding, so month 3 gives a name ending in
        /// "-3.LicenseUsage", not "-03.LicenseUsage".
        /// </summary>
        public static string GetLicenseUsageFileName(int year, int month) => 
            $"{LICENSE_USAGE_FILE_PREFIX}{LICENSE_USAGE_FILE_DASH}{year}{LICENSE_USAGE_FILE_DASH}{month}{LICENSE_USAGE_FILE_EXTENSION}";
    }
}
