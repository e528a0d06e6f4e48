/*
 * Tests whether a property has at least one public instance accessor: a public getter with a
 * private setter passes, but a property with only a private getter does not.
 */
using System.Reflection;

namespace ElbeRix.Framework.Extensions
{
	public static class PropertyInfoExtensions
	{
		public static bool IsPublicInstance(this PropertyInfo propertyInfo)
		{
			var isGetPublic = propertyInfo.GetMethod != null && propertyInfo.GetMethod.IsPublic && !propertyInfo.GetMethod.IsStatic;
			var isSetPublic = propertyInfo.SetMethod != null && propertyInfo.SetMethod.IsPublic && !propertyInfo.SetMethod.IsStatic;

			return isGetPublic || isSetPublic;
		}
	}
}
