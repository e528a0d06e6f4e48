/*
 * Holds license constants and builds the file names for the license certificate and the monthly
 * usage files. Usage file names embed a year and a month, and the current and previous names are
 * recomputed from the local clock on every read, so they change when the month rolls over.
 */
using System;

namespace Elberix.License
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
        public static string LicenseFileName => $"{LICENSE_FILENAME_PREFIX}{LICENSE_FILENAME_EXTENSION}";
        /// <summary>
        /// DateTime.Now is read twice, so a call right at a month boundary could mix the year of
        /// one moment with the month of the next.
        /// </summary>
        public static string CurrentLicenseUsageFileName => GetLicenseUsageFileName(DateTime.Now.Year, DateTime.Now.Month);
        public static string PreviousLicenseUsageFileName { get
            {
                // AddMonths(-1) rolls back across the year, so January of year Y gives December of
                // Y-1.
                var previousMonth = DateTime.Now.AddMonths(-1);
                return GetLicenseUsageFileName(previousMonth.Year, previousMonth.Month);
            }
        }

        public static string GetLicenseUsageFileName(int year, int month)
        {
            // The month is not zero-padded: year Y with month 3 gives
            // "UsageFile-Y-3.LicenseUsage", not "-03".
            return $"{LICENSE_USAGE_FILE_PREFIX}{LICENSE_USAGE_FILE_DASH}{year}{LICENSE_USAGE_FILE_DASH}{month}{LICENSE_USAGE_FILE_EXTENSION}";

        }
    }
}
