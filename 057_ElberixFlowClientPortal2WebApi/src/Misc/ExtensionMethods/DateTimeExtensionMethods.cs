using System;
using System.Globalization;

namespace Elberix.Flow.Client.Portal2.Web.Api.Misc.ExtensionMethods
{
    public static class DateTimeExtensionMethods
    {
        public static string GetZuluTimeWithoutCulture(this DateTime originalDate)
        {
            return DateTime.SpecifyKind(originalDate, DateTimeKind.Utc).ToString("o", CultureInfo.InvariantCulture);
        }
    }
}
