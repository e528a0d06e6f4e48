/*
 * Converts session DTOs to and from JSON that carries $type names. Deserialize parses the text
 * into a token tree and rewrites each $type value that names the ElbeRix.Flow.Common namespace so
 * it points into the session DTO namespace. If any $type fails the allowlist in the two
 * IsAllowedType overloads, the whole input is rejected. Only after every name passes is the tree
 * written back to text and read with object type names enabled. Serialize writes the same object
 * type names, so its output can go back through Deserialize.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElbeRix.Portal.DTO.Session;

namespace ElbeRix.Portal.Services.Deserialization
{
    public static class SessionDtoSerializer
    {
        /// <summary>
        /// Assembly that holds SessionDto; every type from it passes the allowlist, and it is one
        /// of only two assemblies the name resolver returns.
        /// </summary>
        private static readonly Assembly SessionAssembly = typeof(SessionDto).Assembly;

        public static SessionDto Deserialize(string content)
        {
            var obj = JObject.Parse(content);

            // ToArray takes the $type properties first, because their values are replaced inside
            // the loop while the tree would otherwise still be walked.
            foreach (JProperty prop in obj.Descendants()
                .OfType<JProperty>()
                .Where(p => p.Name == "$type").ToArray())
            {
                var val = prop.Value.ToString();
                // For example the value ElbeRix.Flow.Common.Foo becomes
                // ElbeRix.Portal.DTO.Session.Foo, ElbeRix.Portal.DTO.
                if (val.Contains("ElbeRix.Flow.Common"))
                    prop.Value.Replace(new JValue(val.Replace("ElbeRix.Flow.Common", "ElbeRix.Portal.DTO.Session") + ", ElbeRix.Portal.DTO"));

                // Read after the replacement, so the rewritten name is the one checked; a $type
                // that is not a string yields null and is rejected.
                var typeName = prop.Value.Type == JTokenType.String ? prop.Value.ToString() : null;
                if (typeName == null || !IsAllowedType(typeName))
                    throw new JsonSerializationException($"Type '{prop.Value}' is not allowed in session content.");
            }

            var json = obj.ToString();

            // Objects mode makes the serializer act on $type for objects, which is why each $type
            // is checked above.
            var serializer = new JsonSerializer {TypeNameHandling = TypeNameHandling.Objects};

            using (var sr = new StringReader(json))
            using (var reader = new JsonTextReader(sr))
            {
                return serializer.Deserialize<SessionDto>(reader);
            }
        }

        private static bool IsAllowedType(string typeName)
        {
            var coreAssembly = typeof(object).Assembly;
            // The assembly resolver maps only the session assembly name and the core library name,
            // and returns null for any other. A name without an assembly is looked up in the
            // session assembly first, then in the core library. throwOnError is false, so an
            // unresolvable name gives null and is refused.
            var type = Type.GetType(typeName,
                name => string.Equals(name.Name, SessionAssembly.GetName().Name, StringComparison.OrdinalIgnoreCase)
                    ? SessionAssembly
                    : string.Equals(name.Name, coreAssembly.GetName().Name, StringComparison.OrdinalIgnoreCase)
                        ? coreAssembly
                        : null,
                (assembly, name, ignoreCase) => assembly != null
                    ? assembly.GetType(name, false, ignoreCase)
                    : SessionAssembly.GetType(name, false, ignoreCase) ?? coreAssembly.GetType(name, false, ignoreCase),
                false);
            return type != null && IsAllowedType(type);
        }

        /// <summary>
        /// Example: int?[] is checked by its element, Nullable&lt;int&gt;; the argument int is
        /// primitive, so Nullable&lt;&gt; from the core library is accepted.
        /// </summary>
        private static bool IsAllowedType(Type type)
        {
            if (type.IsArray)
                return IsAllowedType(type.GetElementType());
            if (type.IsGenericType && !type.GetGenericArguments().All(IsAllowedType))
                return false;
            // Session-assembly generics get here only after all their type arguments have passed.
            if (type.Assembly == SessionAssembly)
                return true;
            if (type.IsPrimitive || type.IsEnum || type == typeof(object) || type == typeof(string) ||
                type == typeof(decimal) || type == typeof(DateTime) || type == typeof(DateTimeOffset) ||
                type == typeof(TimeSpan) || type == typeof(Guid))
                return true;
            return type.IsGenericType && type.Assembly == typeof(object).Assembly &&
                   (type.Namespace == "System.Collections.Generic" ||
                    type.GetGenericTypeDefinition() == typeof(Nullable<>));
        }

        public static string Serialize(SessionDto session)
        {
            return JsonConvert.SerializeObject(session,
                new JsonSerializerSettings {TypeNameHandling = TypeNameHandling.Objects});
        }
    }
}
