/*
 * Formats a DateTime as an invariant-culture round-trip string in UTC. Local values are converted,
 * while Utc and Unspecified values keep their clock time and are labelled UTC, ending in Z.
 */
using System;
using System.Globalization;

namespace Elberix.Flow.Client.Portal2.Web.Api.Misc.ExtensionMethods
{
    public static class DateTimeExtensionMethods
    {
        public static string GetZuluTimeWithoutCulture(this DateTime originalDate)
        {
            var utcDate = originalDate.Kind == DateTimeKind.Local ? originalDate.ToUniversalTime() : DateTime.SpecifyKind(originalDate, DateTimeKind.Utc);
            return utcDate.ToString("o", CultureInfo.InvariantCulture);
        }
    }
}
