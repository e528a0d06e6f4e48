/*
 * Adjusts a reflection-based property grid so that attributes on each property decide its
 * visibility and editability. Read-only properties marked with SpecialEditorAttribute become
 * editable when extended write access was granted. A property is hidden when its workflow-type
 * filter names another type, or when its value filter finds an empty string.
 */
using System;
using System.Reflection;
using ElbeRix.Flow.Designer.Util;

namespace ElbeRix.Controls.PropertyGrid
{
    public class MetaDataReflectingPropertyGridAdapter : ReflectingPropertyGridAdapter
    {
        private readonly bool _extendedWriteAccess;
        private readonly string _workflowType;

        public MetaDataReflectingPropertyGridAdapter(object obj, bool extendedWriteAccess, string workflowType)
            : base(obj, null)
        {
            _extendedWriteAccess = extendedWriteAccess;
            _workflowType = workflowType;
        }

        protected override bool IsReadOnly(PropertyInfo propertyInfo)
        {
            return base.IsReadOnly(propertyInfo) && !HasExtendedWriteAccess(propertyInfo);
        }


        protected override bool IsBrowsable(PropertyInfo propertyInfo)
        {
            return base.IsBrowsable(propertyInfo) && !IsFiltered(propertyInfo);
        }

        private bool HasExtendedWriteAccess(PropertyInfo propertyInfo)
        {
            if (propertyInfo.GetCustomAttribute<SpecialEditorAttribute>(true) == null)
            {
                return false;
            }

            return _extendedWriteAccess;
        }

        private bool IsFiltered(PropertyInfo p)
        {
            FilterByWorkflowTypeAttribute typeFilter = p.GetCustomAttribute<FilterByWorkflowTypeAttribute>(true);
            // The match ignores case, so "Approval" keeps the property visible for workflow type
            // "approval"; a null workflow type never matches.
            if (typeFilter != null && !typeFilter.TypeName.Equals(_workflowType, StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }
            
            FilterWhenNoValueAttribute valueFilter = p.GetCustomAttribute<FilterWhenNoValueAttribute>(true);
            if (valueFilter == null)
            {
                return false;
            }

            // A non-string value becomes null here and so counts as empty.
            string value = p.GetValue(Obj) as string;

            if (!string.IsNullOrEmpty(valueFilter.ValuePropertyName))
            {
                // When a property name is given, that property's string decides instead of the
                // property's own value.
                value = Obj.GetType().GetProperty(valueFilter.ValuePropertyName).GetValue(Obj) as string;
            }

            // With extended write access, an empty special-editor property stays visible so it can
            // be filled.
            return string.IsNullOrEmpty(value) && !HasExtendedWriteAccess(p);

        }
    }
}
