/*
 * Declares current-time readings in local time and UTC, as both DateTime and DateTimeOffset.
 */
using System;

namespace Elberix.Connector.Runtime.Services
{
    public interface IDateTimeService
    {
        DateTime Now { get; }
        DateTime UtcNow { get; }
        DateTimeOffset DateTimeOffsetNow { get; }
        DateTimeOffset DateTimeOffsetUtcNow { get; }
    }
}
