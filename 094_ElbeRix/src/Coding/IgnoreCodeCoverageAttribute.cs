using System;

namespace ElbeRix.Coding
{
    /// <summary>
    /// Specifies that a type HAS code coverage IGNORED, for example, because it has no functional value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class | AttributeTargets.Property)]
    public class IgnoreCodeCoverageAttribute : Attribute
    {
    }
}
