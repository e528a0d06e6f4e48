/*
 * Wraps a property and answers every reflection query by forwarding it to the wrapped
 * PropertyInfo, with one exception: the setter lookup. GetSetMethod ignores the caller's nonPublic
 * flag and always asks for non-public setters as well. Code that requests only public setters
 * therefore still receives an internal or private one. The name, type, attributes, getter,
 * accessors, values and custom attributes all come unchanged from the wrapped property.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace BorrowedSqlite
{
    /// <summary>
    /// A public property whose setter is not public (e.g. { get; internal set; }), shown to
    /// sqlite-net with its setter as if public, so the property is stored as a column like the
    /// others. Everything else is the property's own.
    /// </summary>
    internal class WritableProperty : PropertyInfo
    {
        private readonly PropertyInfo _property;

        public WritableProperty(PropertyInfo property)
        {
            _property = property;
        }

        /// <summary>
        /// Passing true whatever nonPublic says is what makes a { get; internal set; } property
        /// writable to callers that ask for public setters only. For a property with no setter at
        /// all, the wrapped call still returns null.
        /// </summary>
        public override MethodInfo GetSetMethod(bool nonPublic) => _property.GetSetMethod(true);

        public override PropertyAttributes Attributes => _property.Attributes;
        public override bool CanRead => _property.CanRead;
        public override bool CanWrite => _property.CanWrite;
        public override Type PropertyType => _property.PropertyType;
        public override Type DeclaringType => _property.DeclaringType;
        public override string Name => _property.Name;
        public override Type ReflectedType => _property.ReflectedType;
        public override MethodInfo[] GetAccessors(bool nonPublic) => _property.GetAccessors(nonPublic);
        public override MethodInfo GetGetMethod(bool nonPublic) => _property.GetGetMethod(nonPublic);
        public override ParameterInfo[] GetIndexParameters() => _property.GetIndexParameters();
        public override object GetValue(object obj, BindingFlags invokeAttr, Binder binder, object[] index, CultureInfo culture) => _property.GetValue(obj, invokeAttr, binder, index, culture);
        public override void SetValue(object obj, object value, BindingFlags invokeAttr, Binder binder, object[] index, CultureInfo culture) => _property.SetValue(obj, value, invokeAttr, binder, index, culture);
        public override object[] GetCustomAttributes(bool inherit) => _property.GetCustomAttributes(inherit);
        public override object[] GetCustomAttributes(Type attributeType, bool inherit) => _property.GetCustomAttributes(attributeType, inherit);
        public override bool IsDefined(Type attributeType, bool inherit) => _property.IsDefined(attributeType, inherit);
        public override IList<CustomAttributeData> GetCustomAttributesData() => _property.GetCustomAttributesData();
    }
}
