/*
 * Lets a property declare which ParameterItemType values it applies to; the attribute repeats, so
 * one property can list several types.
 */
using System;

namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class ApplicableForParameterItemTypeAttribute : Attribute
    {
        public ParameterItemType ParameterType { get; }

        public ApplicableForParameterItemTypeAttribute(ParameterItemType type)
        {
            ParameterType = type;
        }
    }
}
