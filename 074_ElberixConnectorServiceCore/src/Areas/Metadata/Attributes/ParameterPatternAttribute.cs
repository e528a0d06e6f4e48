/*
 * Attaches a pattern string to a method parameter, stored unchanged.
 */
using System;

namespace Elberix.Connector.Service.Core.Areas.Metadata.Attributes;

[AttributeUsage(AttributeTargets.Parameter)]
public class ParameterPatternAttribute(string pattern) : Attribute
{
    public string Pattern { get; } = pattern;
}
