/*
 * Converts PackingContainer trees to and from IFormattingDictionary form by reflecting over the
 * containers' properties. Formatting stores each container's CLR full name as the packed type
 * name. It writes the parent chain first, then every readable and writable property whose type is
 * one of the Packed* wrappers, recursing into nested containers, lists and dictionaries.
 * Deformatting reads that name back, resolves it against the search assemblies, creates an
 * instance and fills writable properties according to each key's stored value type. Two trinket
 * types are rebuilt directly without type resolution.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ElbeRix.Flow.Engine.Runtime.Data.Packed;
using ElbeRix.Framework.Util;

namespace ElbeRix.Framework.Serialization.Reflection
{
public class ReflectionFormatter : Formatter
    {
        /// <summary>
        /// Assemblies probed in array order when a packed type name is resolved. With none given,
        /// no name resolves.
        /// </summary>
        private readonly Assembly[] searchAssemblies;

        /// <summary>
        /// Cache of resolved types keyed by full type name, used only through ResolvePackedType.
        /// </summary>
        private readonly Dictionary<string, Type> resolvedTypes = new Dictionary<string, Type>();

        public ReflectionFormatter(params Assembly[] searchAssemblies)
        {
            this.searchAssemblies = searchAssemblies;
        }

        public override IFormattingDictionary Format(PackingContainer packed, Writer serializer)
        {
            return FormatDictionary(packed, serializer);
        }

        public override PackingContainer Deformat(IFormattingDictionary dictionary)
        {
            return DeformatDictionary(dictionary, dictionary.PackedTypeName);
        }

        /// <summary>
        /// Looks the name up in resolvedTypes, with FindInAssemblies as the factory for the entry.
        /// </summary>
        protected Type ResolvePackedType(string name)
        {
            return resolvedTypes.GetOrAdd(name, () => FindInAssemblies(name));
        }

        /// <summary>
        /// Returns the first assembly's match for the full type name, or null when no assembly
        /// defines it.
        /// </summary>
        private Type FindInAssemblies(string typeName)
        {
            foreach (var a in searchAssemblies)
            {
                var t = a.GetType(typeName);

                if (t != null)
                    return t;

            }

            return null;
        }

        /// <summary>
        /// Turns an unresolved name into a ProgrammerSanityException so that deformatting never
        /// reaches Activator with a null type.
        /// </summary>
        private Type ResolvePackedTypeOrThrow(string name)
        {
            var result = ResolvePackedType(name);

            if (result == null)
                throw new ProgrammerSanityException(string.Format("Cannot resolve type '{0}'. Override Formatter.ResolvePackedType and fix it.", name));
            

            return result;
        }

        protected virtual IFormattingDictionary FormatDictionary(PackingContainer packed, Writer serializer)
        {
            // The container's runtime full name is the packed type name that DeformatDictionary
            // later resolves. The unpacked name is carried along so that it can be restored.
            var output = serializer.CreateFormattingDictionary(packed.UnpackedTypeName, packed.GetType().FullName);

            // Take care of the parent
            if (packed is PackingContainerWithParent)
            {
                var parentPacked = ((PackingContainerWithParent)packed).GenericParent;
                // The parent is formatted recursively and attached before any property. A chain of
                // parents therefore nests one dictionary per level.
                var parentSerialized = FormatDictionary(parentPacked, serializer);

                output.WriteParent(parentSerialized);
            }


            // Serialize all our properties
            foreach (var prop in packed.GetType().GetRuntimeProperties())
            {
                // Read-only and write-only properties are never written, which matches the
                // CanWrite check used when reading back.
                if (prop.CanRead && prop.CanWrite)
                {
                    // Skip outputting empty properties
                    var ptv = prop.GetValue(packed);
                    // Null properties produce no key, so after deformatting they keep whatever the
                    // new instance's constructor gave them.
                    if (ptv == null)
                    {
                        continue;
                    }

                    // Property types are matched exactly, so a property declared as a subtype of
                    // these wrappers falls through to later branches or is not written at all.
                    if (prop.PropertyType == typeof(PackedString))
                    {
                        output.WriteString(prop.Name, ((PackedString)prop.GetValue(packed)).Value);
                    }
                    else if (prop.PropertyType == typeof(PackedBoolean))
                    {
                        output.WriteBoolean(prop.Name, ((PackedBoolean)prop.GetValue(packed)).Value);
                    }
                    else if (prop.PropertyType == typeof(PackedDictionary))
                    {
                        var dictionary = (PackedDictionary)prop.GetValue(packed);

                        // Keys are kept and each value container is formatted recursively into its
                        // own dictionary.
                        output.WriteDictionary(prop.Name, dictionary.ToDictionary(kvp => kvp.Key, kvp => FormatDictionary(kvp.Value, serializer)));
                    }
                    else if (prop.PropertyType == typeof(PackedList))
                    {
                        var list = (PackedList)prop.GetValue(packed);
                        output.WriteList(prop.Name, list.Value<PackingContainer>().Select(p => FormatDictionary(p, serializer)));
                    }
                    else if (prop.PropertyType == typeof(PackingContainer))
                    {
                        var packedObject = (PackingContainer)prop.GetValue(packed);
                        // Goes through the public Format entry point, which forwards to
                        // FormatDictionary.
                        output.WriteObject(prop.Name, Format(packedObject, serializer));
                    }
                    else if (prop.PropertyType.GetTypeInfo().IsSubclassOf(typeof(PackedObject)))
                    {
                        var packedObject = (PackedObject)prop.GetValue(packed);
                        output.WriteDefaultSerializedObject(prop.Name, packedObject.ThingAsObject);
                    }
                }
            }


            return output;
        }

        protected virtual PackingContainer DeformatDictionary(IFormattingDictionary dictionary, string packedTypeName)
        {
            // These two packed types are chosen by the dictionary's own packed type name and built
            // directly. This skips reflection and type resolution, so only their Value or Columns
            // entries are restored.
            if (dictionary.PackedTypeName == "ElbeRix.Flow.Engine.Runtime.Data.Packed.PackedSimpleTrinket")
            {
                return new PackedSimpleTrinket
                {
                    UnpackedTypeName = dictionary.UnpackedTypeName,
                    Value = (PackedString)dictionary.ReadString("Value")
                };
            }
            if (dictionary.PackedTypeName == "ElbeRix.Flow.Engine.Runtime.Data.Packed.PackedTrinketRow")
            {
                return new PackedTrinketRow()
                       {
                           UnpackedTypeName = dictionary.UnpackedTypeName,
                           Columns =
                               new PackedList(
                               dictionary.ReadList("Columns").Select((d) => DeformatDictionary(d, d.PackedTypeName)))
                       };
            }
            var packedType = ResolvePackedTypeOrThrow(packedTypeName);


            // Requires the resolved type to have a public parameterless constructor and to derive
            // from PackingContainer, otherwise the creation or the cast throws.
            var result = (PackingContainer)System.Activator.CreateInstance(packedType);

            // A stored parent is ignored when the target type cannot hold one, and a
            // parent-capable type without stored parent data keeps its default parent.
            if (result is PackingContainerWithParent && dictionary.HasParent)
            {
                var parentData = dictionary.ReadParent();
                (
                result as PackingContainerWithParent).GenericParent = DeformatDictionary(parentData, parentData.PackedTypeName);
            }


            result.UnpackedTypeName = dictionary.UnpackedTypeName;
            // Iterate all properties in the packed dictionary 
            // - check if they really exists
            // - serialize and them to the instance
            foreach (var key in dictionary.Keys)
            {
                // Keys with no matching property, or whose property has no setter, are skipped
                // silently. Stale or extra data therefore does not fail.
                var prop = packedType.GetProperty(key);
                if (prop != null && prop.CanWrite)
                {
                    switch (dictionary.GetValueType(key))
                    {
                                // A stored null leaves the property at its default value.
                                case FormattingDictionaryValueType.Null:
                                    break;
                        case FormattingDictionaryValueType.String:
                            SetStringProperty(result, prop, dictionary.ReadString(key));
                            break;

                        case FormattingDictionaryValueType.Boolean:
                            SetBooleanProperty(result, prop, dictionary.ReadBoolean(key));
                            break;

                        case FormattingDictionaryValueType.Object:
                            {
                                #pragma warning disable 219
                                var readObject = dictionary.ReadObject(key);
                                SetObjectProperty(result, prop, DeformatDictionary(readObject, readObject.PackedTypeName));
                                #pragma warning restore 219
                                break;
                            }
                        case FormattingDictionaryValueType.DefaultSerializedObject:
                            SetDefaultSerializedObjectProperty(result, prop, dictionary.ReadDefaultSerializedObject(key));
                            break;

                        case FormattingDictionaryValueType.List:
                            SetListProperty(result, prop, dictionary.ReadList(key).Select(d => DeformatDictionary(d, d.PackedTypeName)));
                            break;

                        case FormattingDictionaryValueType.Dictionary:
                            SetDictionaryProperty(result, prop, dictionary.ReadDictionary(key)
                                                                          .ToDictionary(p => p.Key, p => DeformatDictionary(p.Value, p.Value.PackedTypeName)));
                            break;
                        default:
                            // Any value type not handled above stops deformatting with
                            // NotImplementedException.
                            throw new System.NotImplementedException();
                    }
                }

            }
            return result;
        }

        private void SetStringProperty(PackingContainer packed, PropertyInfo property, string value)
        {
            // Re-wraps the plain string in a PackedString, mirroring the unwrapping in
            // FormatDictionary.
            property.SetValue(packed, new PackedString(value), null);
        }

        private void SetBooleanProperty(PackingContainer packed, PropertyInfo property, bool value)
        {
            property.SetValue(packed, new PackedBoolean(value), null);
        }

        private void SetListProperty(PackingContainer packed, PropertyInfo property, IEnumerable<PackingContainer> value)
        {
            property.SetValue(packed, new PackedList(value), null);
        }

        private void SetDictionaryProperty(PackingContainer packed, PropertyInfo property, IDictionary<string, PackingContainer> value)
        {
            property.SetValue(packed, new PackedDictionary(value), null);
        }

        private void SetDefaultSerializedObjectProperty(PackingContainer packed, PropertyInfo property, Object value)
        {
            // The property type must have a parameterless constructor and a public "Thing"
            // property. Without "Thing", GetProperty returns null and the SetValue call throws
            // NullReferenceException.
            var newInstance = System.Activator.CreateInstance(property.PropertyType);
            var dataType = newInstance.GetType();
            var thingPropertyInfo = dataType.GetProperty("Thing");
            thingPropertyInfo.SetValue(newInstance, value, null);

            property.SetValue(packed, newInstance, null);
        }

        private void SetObjectProperty(PackingContainer packed, PropertyInfo property, PackingContainer value)
        {
            property.SetValue(packed, value, null);
        }
    }
}
