/*
 * Lists allowed values for a property, field or parameter; it is repeatable, with one string value
 * per attribute.
 */
using System;

namespace Elberix.Connector.Service.Core.Areas.Metadata.Attributes;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, AllowMultiple = true)]
public class ValidValueAttribute(string value) : Attribute
{
    public string Value { get; } = value;
}
