/*
 * Marks a method, property, field or parameter as an output with an order and a Guid identifier.
 */
using System;

namespace Elberix.Connector.Service.Core.Areas.Metadata.Attributes;

[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
public class OutputParameterAttribute(int order = 0) : Attribute
{
    public OutputParameterAttribute(string id, int order = 0) : this(order)
    {
        // Replaces the Guid set by the initializer; an unparsable id gives another random one.
        Id = Guid.TryParse(id, out var parsedId) ? parsedId : Guid.NewGuid();
    }

    public int Order { get; set; } = order;
    public Guid Id { get; set; } = Guid.NewGuid();
}
