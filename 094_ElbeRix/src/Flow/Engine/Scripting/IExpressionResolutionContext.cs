/*
 * Supplies the time zone used when resolving expressions.
 */
using System;

namespace ElbeRix.Flow.Engine.Scripting
{
    public interface IExpressionResolutionContext
    {
        TimeZoneInfo TimeZoneInfo { get; }
    }
}
