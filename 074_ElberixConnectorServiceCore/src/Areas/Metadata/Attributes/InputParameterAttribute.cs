/*
 * Marks a property, field or parameter as an input, with an order and a Guid identifier.
 */
using System;

namespace Elberix.Connector.Service.Core.Areas.Metadata.Attributes;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
public class InputParameterAttribute(string id, int order = 0) : Attribute
{
    public InputParameterAttribute() : this(null) { }
    public InputParameterAttribute(int order) : this(null, order) { }

    public int Order { get; set; } = order;
    /// <summary>
    /// A null or unparsable id yields a new random Guid.
    /// </summary>
    public Guid Id { get; set; } = Guid.TryParse(id, out var parsedId) ? parsedId : Guid.NewGuid();
}
