using System;

namespace ElbeRix.Flow.Engine.Scripting
{
    /// <summary>
    /// Represents a default <see cref="IExpressionResolutionContext"/> that informs the expression
    /// resolver about the timezone.
    /// </summary>
    public class DefaultResolutionContext : IExpressionResolutionContext
    {
        /// <summary>
        /// Private so instances come only from Get.
        /// </summary>
        private DefaultResolutionContext(TimeZoneInfo timezone)
        {
            this.TimeZoneInfo = timezone;
        }

        /// <summary>
        /// Gets the timezone to use for expression evaluation.
        /// </summary>
        public TimeZoneInfo TimeZoneInfo { get; private set; }

        /// <summary>
        /// Get a new instance of a default resolution context.
        /// </summary>
        public static DefaultResolutionContext Get() { return new DefaultResolutionContext(TimeZoneInfo.Local); }
    }
}
