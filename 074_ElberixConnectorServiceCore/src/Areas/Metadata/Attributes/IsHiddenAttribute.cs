using System;

namespace Elberix.Connector.Service.Core.Areas.Metadata.Attributes;

/// <summary>
///     Marks a property not to be shown in the Modify response. The developer is
///     responsible for ensuring the property has a valid null value to back it, or
///     the service will fail prior to execution.
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public class IsHiddenAttribute : Attribute
{
    /// <summary>
    /// Defaults to true, so a bare [IsHidden] hides the member. The public setter also allows a
    /// named argument.
    /// </summary>
    public IsHiddenAttribute(bool isHidden = true)
    {
        IsHidden = isHidden;
    }

    public bool IsHidden { get; set; }
}
