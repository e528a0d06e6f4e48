/*
 * Passes the system clock through an injectable service, giving local and UTC time as DateTime and
 * as DateTimeOffset.
 */
using System;

namespace Elberix.Connector.Runtime.Services
{
    public class DateTimeService : IDateTimeService
    {
        public DateTime Now => DateTime.Now;

        public DateTime UtcNow => DateTime.UtcNow;

        public DateTimeOffset DateTimeOffsetNow => DateTimeOffset.Now;

        public DateTimeOffset DateTimeOffsetUtcNow => DateTimeOffset.UtcNow;
    }
}
