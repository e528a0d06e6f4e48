/*
 * Extension helpers that give PropertyInfo a one-argument GetValue, a public-instance check and a
 * single-attribute lookup.
 */
using System.Linq;
using System.Reflection;

namespace System
{
	public static class PropertyInfoExtensionsCe
	{
		public static object GetValue(this PropertyInfo propertyInfo, object value)
		{
			return propertyInfo.GetValue(value, null);
		}

		public static bool IsPublicInstance(this PropertyInfo propertyInfo)
		{
			// A property counts as public instance when at least one of its accessors is public
			// and non-static. A property with only a public getter therefore qualifies.
			bool getIsPublicInstance = propertyInfo.GetGetMethod() != null && propertyInfo.GetGetMethod().IsPublic && !propertyInfo.GetGetMethod().IsStatic;
			bool setIsPublicInstance = propertyInfo.GetSetMethod() != null && propertyInfo.GetSetMethod().IsPublic && !propertyInfo.GetSetMethod().IsStatic;

			return getIsPublicInstance || setIsPublicInstance; 
		}

		public static Attribute GetCustomAttribute(this PropertyInfo propertyInfo, Type attributeType)
		{
			// Only attributes declared directly on the property are considered, because inherit is
			// false. The first one found is returned, or null when there are none.
			var propertyAttributes = propertyInfo.GetCustomAttributes(attributeType, false);

			if (propertyAttributes.Any())
				return propertyAttributes[0] as Attribute;

			return null;
		}
	}
}
