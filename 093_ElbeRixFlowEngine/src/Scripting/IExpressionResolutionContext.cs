/*
 * Supplies the TimeZoneInfo that expression resolution works in.
 */
using System;

namespace ElbeRix.Flow.Engine.Scripting
{
    public interface IExpressionResolutionContext
    {
        TimeZoneInfo TimeZoneInfo { get; }
    }
}
