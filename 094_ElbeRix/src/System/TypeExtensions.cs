/*
 * Reflection helpers in the System namespace. GetTypeInfo returns a FakeTypeInfo snapshot of a
 * Type, and the GetRuntime* methods list the type's public members.
 */
using System.Linq;
using System.Reflection;
using ElbeRix.Flow.Engine.Runtime.Data.Packed;
using ElbeRix.Framework.Serialization;

namespace System
{
    public static class TypeExtensions
    {
		public static FakeTypeInfo GetTypeInfo(this Type type)
		{
			return new FakeTypeInfo(type);
		}

		public static PropertyInfo GetRuntimeProperty(this Type type, string propertyName)
		{
			// Returns the first public property with exactly that name, or null when there is
			// none.
			return type.GetProperties().FirstOrDefault(p => p.Name == propertyName);
		}

		public static System.Collections.Generic.IEnumerable<PropertyInfo> GetRuntimeProperties(this Type type)
		{
			// Uses the default binding flags of GetProperties, so only public instance and static
			// properties are returned, including inherited ones.
			return type.GetProperties();
		}
		public static System.Collections.Generic.IEnumerable<FieldInfo> GetRuntimeFields(this Type type)
		{
			return type.GetFields();
		}

    }

	/// <summary>
	/// Copies a Type's public members and flags once, in its constructor. Changing these settable
	/// properties later does not touch IncomingType, but IsSubclassOf, ImplementedInterfaces and
	/// the attribute and constructor methods always query IncomingType directly.
	/// </summary>
	public class FakeTypeInfo
	{
		public bool IsSubclassOf(Type c)
		{
			var result = IncomingType.IsSubclassOf(c);

			return result;
		}
		
		public Assembly Assembly { get; set; }
		public System.Collections.Generic.IEnumerable<Type> ImplementedInterfaces 
		{ 
			get {
				return IncomingType.GetInterfaces();
			} 
		}

		public ConstructorInfo[] DeclaredConstructors { get; set; }

		public MethodInfo[] DeclaredMethods { get; set; }

		public Type IncomingType { get; set; }

		public string Name { get; set; }
		public PropertyInfo[] DeclaredProperties { get; set; }
		public bool IsAbstract { get; set; }
		public bool IsInterface { get; set; }
		public bool IsEnum { get; set; }
		public bool IsPrimitive { get; set; }
		public bool IsGenericType { get; set; }
		public bool IsClass { get; set; }
		public bool IsValueType { get; set; }
		public Type[] GenericTypeArguments { get; set; }
		public FieldInfo[] DeclaredFields { get; set; }

		public FakeTypeInfo(Type type)
		{
			Assembly = type.Assembly;
			// These "Declared" arrays come from the default public lookups, so they include
			// inherited public members and leave out non-public ones.
			DeclaredConstructors = type.GetConstructors();
			DeclaredMethods = type.GetMethods();
			IncomingType = type;
			DeclaredProperties = type.GetProperties();
			Name = type.Name;
			IsAbstract = type.IsAbstract;
			IsInterface = type.IsInterface;
			IsEnum = type.IsEnum;
			IsPrimitive = type.IsPrimitive;
			IsGenericType = type.IsGenericType;
			IsClass = type.IsClass;
			IsValueType = type.IsValueType;
			// GetGenericArguments also returns the type parameters of an open generic definition
			// and is empty for non-generic types.
			GenericTypeArguments = type.GetGenericArguments();
			DeclaredFields = type.GetFields();
		}
		public Attribute GetCustomAttribute(Type attributeType)
		{
			// Attributes are searched with inheritance. The first match is returned, or null when
			// there is none.
			var attributes = IncomingType.GetCustomAttributes(attributeType, true);
			var attribute = attributes.FirstOrDefault();

			return attribute as Attribute;
		}
		
		public object[] GetCustomAttributes(bool inherit)
		{
			return IncomingType.GetCustomAttributes(inherit);
		}
		
		public ConstructorInfo GetConstructor(Type[] types)
        {
            return IncomingType.GetConstructor(types);
        }
		
		public ConstructorInfo GetConstructor(BindingFlags bindingAttr, Binder binder, Type[] types, ParameterModifier[] modifiers)
        {
            return IncomingType.GetConstructor(bindingAttr, binder, types, modifiers);
        }

	}
}
