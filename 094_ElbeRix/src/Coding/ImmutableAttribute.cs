using System;

namespace ElbeRix.Coding
{
    /// <summary>
    /// Specifies that a value can only be set once to its final value.
    /// </summary>
    /// <remarks>
    /// This does not imply anything about mutability of any underlying backing fields.
    /// </remarks>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class ImmutableAttribute : Attribute
    {
    }
}
