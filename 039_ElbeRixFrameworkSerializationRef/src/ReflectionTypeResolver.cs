/*
 * Finds the unpacked type for a packed container by looking up its UnpackedTypeName in the
 * assembly that defines the container's runtime type. Lookups go through LockedGetOrAdd on a
 * name-keyed dictionary held by the shared Instance.
 */
using ElbeRix.Framework.Util;

using System;
using System.Collections.Generic;
using System.Reflection;

namespace ElbeRix.Framework.Serialization.Reflection
{
	public class ReflectionTypeResolver : IUnpackingTypeResolver
	{
		static ReflectionTypeResolver()
		{
			Instance = new ReflectionTypeResolver();
		}

		public static ReflectionTypeResolver Instance { get; }

		private readonly Dictionary<string, Type> resolvedTypes =
			new Dictionary<string, Type>();

		public Type ResolveUnpackedType<TPacked>(TPacked packed)
			where TPacked : PackingContainer
		{
			return resolvedTypes.LockedGetOrAdd(packed.UnpackedTypeName,
				() => packed.GetType().GetTypeInfo().Assembly.GetType(packed.UnpackedTypeName));
		}
	}
}
