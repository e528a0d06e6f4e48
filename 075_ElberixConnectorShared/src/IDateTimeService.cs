using System;

namespace Elberix.Connector.Shared
{
    /// <summary>
    /// A service wrapping .Net DateTime.
    /// </summary>
    public interface IDateTimeService
    {
        /// <summary>
        /// Returns the current time.
        /// </summary>
        DateTime Now { get; }

        /// <summary>
        /// Returns the current time as UTC.
        /// </summary>
        DateTime UtcNow { get; }
    }
}
