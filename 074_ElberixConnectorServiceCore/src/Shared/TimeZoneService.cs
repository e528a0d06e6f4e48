/*
 * Converts times to the browser user's offset. The offset is fetched once per instance through the
 * JS function GetTimezoneOffset, then cached in userOffset for both methods.
 */
using Microsoft.JSInterop;
using System;
using System.Threading.Tasks;

namespace Elberix.Connector.Service.Core.Shared
{
    public class TimeZoneService
    {
        private readonly IJSRuntime jsRuntime;
        private TimeSpan? userOffset;

        public TimeZoneService(IJSRuntime jsRuntime)
        {
            this.jsRuntime = jsRuntime;
        }

        public async ValueTask<DateTimeOffset> GetLocalDateTime(DateTimeOffset dateTime)
        {
            if (!userOffset.HasValue)
            {
                var offsetInMinutes = await jsRuntime.InvokeAsync<int>("GetTimezoneOffset");
                // The returned minutes are negated: -120 becomes an offset of +2 hours, and 60
                // becomes -1 hour.
                userOffset = TimeSpan.FromMinutes(-offsetInMinutes);
            }

            // ToOffset keeps the same instant and changes only the offset it is shown in.
            return dateTime.ToOffset(userOffset.Value);
        }

        public async ValueTask<TimeSpan> GetLocalOffset()
        {
            if (!userOffset.HasValue)
            {
                var offsetInMinutes = await jsRuntime.InvokeAsync<int>("GetTimezoneOffset");
                userOffset = TimeSpan.FromMinutes(-offsetInMinutes);
            }

            return userOffset.Value;
        }
    }
}
