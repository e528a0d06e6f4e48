/*
 * Maps a packed container's UnpackedTypeName to a Type by searching the assembly that defines the
 * container's runtime type, and keeps the answers by name in one shared instance.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ElbeRix.Framework.Util;

namespace ElbeRix.Framework.Serialization.Reflection
{
    public class ReflectionTypeResolver : IUnpackingTypeResolver
    {
        static ReflectionTypeResolver()
        {
            Instance = new ReflectionTypeResolver();
        }

        public static ReflectionTypeResolver Instance { get; private set; }

        private Dictionary<String, Type> resolvedTypes = new Dictionary<String, Type>();

        public Type ResolveUnpackedType<TPacked>(TPacked packed) where TPacked : PackingContainer
        {
            // Assembly.GetType gives null when the name is not found in that assembly.
            return resolvedTypes.LockedGetOrAdd(packed.UnpackedTypeName,
                                          () => packed.GetType().GetTypeInfo().Assembly.GetType(packed.UnpackedTypeName));
        }
    }
}
