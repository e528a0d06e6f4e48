using System;

namespace ElbeRix.Coding
{
    /// <summary>
    /// Specifies that a value can be changed after being set during construction.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class MutableAttribute : Attribute
    {
    }
}
