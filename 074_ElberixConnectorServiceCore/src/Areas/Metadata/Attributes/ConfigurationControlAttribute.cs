/*
 * Method attribute that stores a configuration-control string exactly as passed, with no checking.
 * Only one is allowed per method.
 */
using System;

namespace Elberix.Connector.Service.Core.Areas.Metadata.Attributes;

[AttributeUsage(AttributeTargets.Method)]
public class ConfigurationControlAttribute : Attribute
{
    public ConfigurationControlAttribute(string configurationControl)
    {
        ConfigurationControl = configurationControl;
    }

    public string ConfigurationControl { get; }
}
