/*
 * Registers converters by Type and resolves them by Type or by full type name string;
 * RegisterSubResolver attaches another resolver.
 */
using System;

namespace ElbeRix.Framework.Serialization.Manual
{
    public interface ITypeConverterResolver
    {
        void RegisterTypeConverter(Type type, IJsonTypeConverter typeConverter);
        IJsonTypeConverter ResolveTypeConverter(string fullTypeName);
        IJsonTypeConverter ResolveTypeConverter(Type type);
        void RegisterSubResolver(ITypeConverterResolver defaultResolver);
    }
}
