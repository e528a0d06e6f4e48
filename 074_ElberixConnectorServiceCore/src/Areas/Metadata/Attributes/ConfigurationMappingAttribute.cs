/*
 * Attribute for properties or parameters that holds a mapping string as given. The constructor
 * does no validation.
 */
using System;

namespace Elberix.Connector.Service.Core.Areas.Metadata.Attributes;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter)]
public class ConfigurationMappingAttribute : Attribute
{
    public string Mapping { get; }

    public ConfigurationMappingAttribute(string mapping)
    {
        Mapping = mapping;
    }
}
