/*
 * Gives a property, field or parameter a display name, stored exactly as passed, including null.
 */
using System;

namespace Elberix.Connector.Service.Core.Areas.Metadata.Attributes;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
public class ParameterDisplayNameAttribute(string displayName) : Attribute
{
    public string DisplayName { get; } = displayName;
}
