/*
 * Maps full type names to JSON type converters, filled by direct registration or by copying
 * another resolver's entries, then looked up by Type or by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Framework.Json {
	public class JsonTypeConverterResolver : ITypeConverterResolver
	{
		/// <summary>
		/// Keyed by Type.FullName, so a converter registered once resolves through either lookup
		/// overload.
		/// </summary>
		private readonly Dictionary<string, IJsonTypeConverter> typeWriters = new Dictionary<string, IJsonTypeConverter>();

		public void RegisterTypeConverter(Type type, IJsonTypeConverter typeWriter)
		{
			// A repeat registration for the same full name throws rather than replacing the first
			// converter.
			if(typeWriters.ContainsKey(type.FullName))
			{
				throw new ArgumentException("Type writer for this type is already registered.");
			}

			typeWriters.Add(type.FullName, typeWriter);
		}

		public void RegisterSubResolver(ITypeConverterResolver defaultResolver)
		{
			var otherResolver = defaultResolver as JsonTypeConverterResolver;

			if(otherResolver != null)
			{
				foreach (var writer in otherResolver.typeWriters)
				{
					// Dictionary.Add throws on a name already present, so copied entries cannot
					// override existing ones.
					typeWriters.Add(writer.Key, writer.Value);
				}
			}
			else
			{
				throw new NotImplementedException();
			}
		}

		public IJsonTypeConverter ResolveTypeConverter(Type type)
		{
			if (typeWriters.ContainsKey(type.FullName))
			{
				return typeWriters[type.FullName];
			}

			throw new NotImplementedException(string.Format("Missing type writer for {0}", type));
		}

		public IJsonTypeConverter ResolveTypeConverter(string fullTypeName)
		{
			// Scans the keys linearly; an unknown name yields null and the exception below.
			var key = typeWriters.Keys.FirstOrDefault((t) => t == fullTypeName);
			if (key == null)
				throw new ArgumentException("Type writer with this name is not registered.");

			return typeWriters[key];
		}
	}
}
