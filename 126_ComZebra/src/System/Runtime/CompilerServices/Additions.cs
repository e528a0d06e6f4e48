using Microsoft.CodeAnalysis;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

#if !NETSTANDARD1_0 && !NETSTANDARD2_0

// ReSharper disable once CheckNamespace
namespace System.Runtime.CompilerServices
{
	[AttributeUsage (AttributeTargets.Class |
		AttributeTargets.Event | AttributeTargets.Field | AttributeTargets.GenericParameter | 
		AttributeTargets.Parameter | 
		AttributeTargets.Property | AttributeTargets.ReturnValue,
		AllowMultiple = false, Inherited = false)]
	internal sealed partial class NullableAttribute : Attribute
	{
		public NullableAttribute (byte b) => NullableFlags = new[] { b };
		public NullableAttribute (byte[] b) => NullableFlags = b;
	}

	[AttributeUsage (AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface | AttributeTargets.Delegate | AttributeTargets.Method, 
		AllowMultiple = false, Inherited = false)]
	internal sealed partial class NullableContextAttribute : Attribute
	{
		public NullableContextAttribute (byte b) => Flag = b;
	}
}

#endif // !NETSTANDARD1_0 && !NETSTANDARD2_0

namespace Microsoft.CodeAnalysis
{
	internal sealed class EmbeddedAttribute : Attribute
	{
		public EmbeddedAttribute ()
		{
		}
	}
}
