using System;

namespace Elberix.Connector.Service.Core.Areas.Metadata.Attributes;

/// <summary>
///     Marks a property or a method with an associated icon. Currently usable options are retrieved from
///     https://fonts.google.com/icons.
/// </summary>
[AttributeUsage(AttributeTargets.Method | AttributeTargets.Class)]
public class IconAttribute : Attribute
{
    /// <summary>
    /// The id is stored as given and is not checked. The attribute applies to methods and classes,
    /// one per target.
    /// </summary>
    public IconAttribute(string iconId)
    {
        IconId = iconId;
    }

    /// <summary>
    ///     A string representing the icon id.
    /// </summary>
    public string IconId { get; }
}
