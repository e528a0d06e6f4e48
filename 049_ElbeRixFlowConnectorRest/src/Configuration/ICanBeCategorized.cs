/*
 * Marks a configuration item that carries a mutable list of categories.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    public interface ICanBeCategorized
    {
        List<Category> Categories { get; }
    }
}
