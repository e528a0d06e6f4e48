using System;

namespace ElbeRix.Coding
{
    /// <summary>
    /// Specifies that a type can only be deserialized and lacks a public constructor.
    /// </summary>
    [AttributeUsage(AttributeTargets.Constructor, Inherited = false)]
    public class ForDeserializationOnlyAttribute : Attribute
    {
    }
}
