using System;

namespace Elberix.Connector.Service.Core.Areas.Metadata.Attributes;

/// <summary>
///     Marks a value as being possible to omit, using the default value as a default
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public class IsOmittedByDefaultAttribute : Attribute
{
    /// <summary>
    /// Defaults to true, so a bare attribute marks the value as omittable. A named argument can
    /// also set it.
    /// </summary>
    public IsOmittedByDefaultAttribute(bool isOmitted = true)
    {
        IsOmitted = isOmitted;
    }

    public bool IsOmitted { get; set; }
}
