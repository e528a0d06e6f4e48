/*
 * Maps type names to converters, so a converter can be found from an object's type when writing
 * and from the stored name when reading.
 */
using System;
using System.Collections.Generic;

using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Framework.Json.Manual
{
    public class JsonTypeConverterResolver : ITypeConverterResolver
    {
        private readonly Dictionary<string, IJsonTypeConverter> typeWriters = new Dictionary<string, IJsonTypeConverter>();

        public void RegisterTypeConverter(Type type, IJsonTypeConverter typeWriter)
        {
            // A second registration for the same full name throws rather than replacing the first.
            if (typeWriters.ContainsKey(type.FullName))
                throw new ArgumentException("Type writer for this type is already registered.");

            typeWriters.Add(type.FullName, typeWriter);
            // Types whose full name starts with "elberix" in any letter case are also keyed by
            // short name, so ElbeRix.Foo.Bar is also stored under "Bar". A clashing short name
            // makes Add throw after the full name has already been stored.
            if (type.FullName.StartsWith("elberix", StringComparison.InvariantCultureIgnoreCase))
            {
                typeWriters.Add(type.Name, typeWriter);
            }
        }

        public void RegisterSubResolver(ITypeConverterResolver defaultResolver)
        {
            // Entries are copied at this moment, so later registrations on the sub-resolver are
            // not seen here; a key that is already present throws.
            if (defaultResolver is JsonTypeConverterResolver r)
            {
                foreach (var converter in r.typeWriters)
                    typeWriters.Add(converter.Key, converter.Value);
            }
            else
                throw new NotImplementedException();
            
        }

        public IJsonTypeConverter ResolveTypeConverter(Type type) => ResolveTypeConverter(type.FullName);

        public IJsonTypeConverter ResolveTypeConverter(string fullTypeName)
        {
            if (typeWriters.TryGetValue(fullTypeName, out IJsonTypeConverter typeWriter))
                return typeWriter;

            throw new ArgumentException("Type writer with this name is not registered.");
        }
    }
}
