/*
 * Lets a property declare one ParameterType it applies to; AllowMultiple lets several of these
 * stack on the same property.
 */
using System;

namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class ApplicableForParameterTypeAttribute : Attribute
    {
        public ParameterType ParameterType { get; }

        public ApplicableForParameterTypeAttribute(ParameterType type)
        {
            ParameterType = type;
        }
    }
}
