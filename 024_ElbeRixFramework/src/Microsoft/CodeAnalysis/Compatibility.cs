/*
 * Declares internal, sealed attribute types in the Microsoft.CodeAnalysis and
 * System.Runtime.CompilerServices namespaces, each marked with EmbeddedAttribute, which also marks
 * itself.
 */
using System;

namespace Microsoft.CodeAnalysis
{
    [global::Microsoft.CodeAnalysis.EmbeddedAttribute()]

    internal sealed partial class EmbeddedAttribute : Attribute
    {
        public EmbeddedAttribute() { }
    }
}

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(
    AttributeTargets.Class | AttributeTargets.Event | AttributeTargets.Field |
    AttributeTargets.GenericParameter | AttributeTargets.Parameter |
    AttributeTargets.Property | AttributeTargets.ReturnValue,
    AllowMultiple = false,
    Inherited = false)
    ]

    [global::Microsoft.CodeAnalysis.EmbeddedAttribute()]

    internal sealed class NullableAttribute : Attribute
    {
        /// <summary>
        /// Both constructors, taking one byte or a byte array, discard the argument through the _
        /// discard, so instances hold no state and the value cannot be read back from the
        /// attribute.
        /// </summary>
        public NullableAttribute(Byte b) => _ = b;
        public NullableAttribute(Byte[] b) => _ = b;
    }

    [AttributeUsage(
    AttributeTargets.Class | AttributeTargets.Delegate |
    AttributeTargets.Interface | AttributeTargets.Method |
    AttributeTargets.Struct,
    AllowMultiple = false,
    Inherited = false)
    ]

    [global::Microsoft.CodeAnalysis.EmbeddedAttribute()]

    internal sealed class NullableContextAttribute : Attribute
    {
        public NullableContextAttribute(Byte b) => _ = b;
    }
}
