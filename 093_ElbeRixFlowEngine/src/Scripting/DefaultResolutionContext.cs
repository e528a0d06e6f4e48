using System;

namespace ElbeRix.Flow.Engine.Scripting
{
    /// <summary>
    /// Provides a default strategy for resolving flowscript variables.
    /// </summary>
    public class DefaultResolutionContext : IExpressionResolutionContext
    {
        private DefaultResolutionContext(TimeZoneInfo timezone)
        {
            TimeZoneInfo = timezone;
        }

        /// <summary>
        /// Gets the timezone used when evaluating expressions.
        /// </summary>
        public TimeZoneInfo TimeZoneInfo { get; private set; }

        /// <summary>
        /// Gets a default resolution context.
        /// </summary>
        /// <returns>A default resolution context implementation.</returns>
        public static DefaultResolutionContext Get() => new DefaultResolutionContext(TimeZoneInfo.Local);
    }
}
