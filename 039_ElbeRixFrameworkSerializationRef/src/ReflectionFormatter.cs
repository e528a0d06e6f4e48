/*
 * Turns packing containers into formatting dictionaries produced by a Writer and back again, using
 * reflection over each container's properties. Format writes the parent chain and then each
 * readable, writable, non-null property, choosing a write call from the property's declared type.
 * Deformat resolves the recorded packed type name to a Type, creates an instance, restores its
 * parent and sets a property for each dictionary key according to the value kind. Nested
 * containers, lists and dictionaries recurse through the same pair of methods.
 */
using ElbeRix.Framework.Util;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ElbeRix.Framework.Serialization.Reflection
{
	public class ReflectionFormatter : Formatter
	{
		/// <summary>
		/// Searched in array order by FindInAssemblies; with an empty array no name ever resolves.
		/// </summary>
		private readonly Assembly[] searchAssemblies;

		/// <summary>
		/// Keyed by packed type name and filled through LockedGetOrAdd in ResolvePackedType.
		/// </summary>
		private readonly Dictionary<string, Type> resolvedTypes =
			new Dictionary<string, Type>();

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

		protected Type ResolvePackedType(string name)
		{
			return resolvedTypes.LockedGetOrAdd(name, () => FindInAssemblies(name));
		}

		/// <summary>
		/// Returns the first match, so an earlier assembly wins when two define the same full name,
		/// and null when none does.
		/// </summary>
		private Type FindInAssemblies(string typeName)
		{
			foreach (var assembly in searchAssemblies)
			{
				var found = assembly.GetType(typeName);
				if (found != null) return found;
			}
			return null;
		}

		private Type ResolvePackedTypeOrThrow(string name)
		{
			var type = ResolvePackedType(name);
			// A missing type is treated as fatal, because DeformatDictionary would have nothing to
			// instantiate.
			if (type == null)
				throw new ProgrammerSanityException(
					$"Cannot resolve type '{name}'. Override {nameof(Formatter)}.{nameof(ResolvePackedType)} and fix it.");
			return type;
		}

		protected virtual IFormattingDictionary FormatDictionary(PackingContainer packed, Writer serializer)
		{
			// Stores the container's runtime full name next to the unpacked name, because
			// DeformatDictionary later needs a name that Assembly.GetType can find.
			var dictionary = serializer.CreateFormattingDictionary(packed.UnpackedTypeName, packed.GetType().FullName);

			// The parent is written as a separate dictionary here, which is why the GenericParent
			// property is skipped in the loop below.
			if (packed is PackingContainerWithParent withParent)
			{
				var parent = withParent.GenericParent;
				var parentDictionary = FormatDictionary(parent, serializer);

				dictionary.WriteParent(parentDictionary);
			}

			foreach (var property in packed.GetType().GetRuntimeProperties())
			{
				if (!property.CanRead) continue;
				if (!property.CanWrite) continue;
				// Null values are left out entirely, so on deformatting such a property keeps
				// whatever value the new instance's constructor gave it.
				if (property.GetValue(packed) == null) continue;
				if (property.Name == nameof(PackingContainerWithParent.GenericParent))
					continue;

				// Types are matched exactly, except for PackedObject subclasses, and a property of
				// any other type is silently not written. For example, a PackedString property
				// Name holding "x" becomes WriteString("Name", "x"), and on reading it is wrapped
				// again in a new PackedString.
				if (property.PropertyType == typeof(PackedString))
				{
					dictionary.WriteString(property.Name, ((PackedString)property.GetValue(packed)).Value);
				}
				else if (property.PropertyType == typeof(PackedBoolean))
				{
					dictionary.WriteBoolean(property.Name, ((PackedBoolean)property.GetValue(packed)).Value);
				}
				else if (property.PropertyType == typeof(PackedDictionary))
				{
					var childDictionary = (PackedDictionary)property.GetValue(packed);
					dictionary.WriteDictionary(property.Name,
						childDictionary.ToDictionary(p => p.Key, p => FormatDictionary(p.Value, serializer)));
				}
				else if (property.PropertyType == typeof(PackedList))
				{
					var list = (PackedList)property.GetValue(packed);
					dictionary.WriteList(property.Name, list.Value<PackingContainer>().Select(p => FormatDictionary(p, serializer)));
				}
				else if (property.PropertyType == typeof(PackingContainer))
				{
					var container = (PackingContainer)property.GetValue(packed);
					// Goes through the public Format, which in turn calls FormatDictionary.
					dictionary.WriteObject(property.Name, Format(container, serializer));
				}
				else if (property.PropertyType.GetTypeInfo().IsSubclassOf(typeof(PackedObject)))
				{
					var obj = (PackedObject)property.GetValue(packed);
					dictionary.WriteDefaultSerializedObject(property.Name, obj.ThingAsObject);
				}
			}

			return dictionary;
		}

		protected virtual PackingContainer DeformatDictionary(IFormattingDictionary dictionary, string packedTypeName)
		{
			var packedType = ResolvePackedTypeOrThrow(packedTypeName);

			// Requires a parameterless constructor on the resolved packed type.
			var packed = (PackingContainer)Activator.CreateInstance(packedType);

			// The parent is restored only when the container supports one and the dictionary also
			// carries one.
			if (packed is PackingContainerWithParent withParent && dictionary.HasParent)
			{
				var parentDictionary = dictionary.ReadParent();
				withParent.GenericParent = DeformatDictionary(parentDictionary, parentDictionary.PackedTypeName);
			}

			packed.UnpackedTypeName = dictionary.UnpackedTypeName;

			foreach (var propertyName in dictionary.Keys)
			{
				var property = packedType.GetRuntimeProperty(propertyName);

				// Keys that have no matching writable property are skipped rather than causing a
				// failure.
				if (property == null) continue;
				if (!property.CanWrite) continue;

				switch (dictionary.GetValueType(propertyName))
				{
					// Integer values are passed over without setting anything.
					case FormattingDictionaryValueType.Integer:
						break;
					case FormattingDictionaryValueType.String:
						SetStringProperty(packed, property, dictionary.ReadString(propertyName));
						break;
					case FormattingDictionaryValueType.Boolean:
						SetBooleanProperty(packed, property, dictionary.ReadBoolean(propertyName));
						break;
					case FormattingDictionaryValueType.Object:
						var childDictionary = dictionary.ReadObject(propertyName);
						SetObjectProperty(packed, property, DeformatDictionary(childDictionary, childDictionary.PackedTypeName));
						break;
					case FormattingDictionaryValueType.DefaultSerializedObject:
						SetDefaultSerializedObjectProperty(packed, property, dictionary.ReadDefaultSerializedObject(propertyName));
						break;
					case FormattingDictionaryValueType.List:
						SetListProperty(packed, property, dictionary.ReadList(propertyName)
							.Select(d => DeformatDictionary(d, d.PackedTypeName)));
						break;
					case FormattingDictionaryValueType.Dictionary:
						SetDictionaryProperty(packed, property,
							dictionary.ReadDictionary(propertyName).ToDictionary(p => p.Key,
								p => DeformatDictionary(p.Value, p.Value.PackedTypeName)));
						break;
					default:
						// Any value kind not handled above throws here.
						throw new NotImplementedException();
				}
			}

			return packed;
		}

		private void SetStringProperty(PackingContainer packed, PropertyInfo property, string value)
		{
			property.SetValue(packed, new PackedString(value));
		}

		private void SetBooleanProperty(PackingContainer packed, PropertyInfo property, bool value)
		{
			property.SetValue(packed, new PackedBoolean(value));
		}

		private void SetListProperty(PackingContainer packed, PropertyInfo property, IEnumerable<PackingContainer> value)
		{
			var packedValue = new PackedList(value);
			property.SetValue(packed, packedValue);
		}

		private void SetDictionaryProperty(PackingContainer packed, PropertyInfo property,
			IReadOnlyDictionary<string, PackingContainer> value)
		{
			var packedValue = new PackedDictionary(value);
			property.SetValue(packed, packedValue);
		}

		private void SetDefaultSerializedObjectProperty(PackingContainer packed, PropertyInfo property, object value)
		{
			// The property's declared type must have a constructor that accepts the deserialized
			// value, since PackedObject subclasses are rebuilt only this way.
			var packedValue = Activator.CreateInstance(property.PropertyType, value);
			property.SetValue(packed, packedValue);
		}

		private void SetObjectProperty(PackingContainer packed, PropertyInfo property, PackingContainer value)
		{
			property.SetValue(packed, value);
		}
	}
}
