/*
 * Packed form of a computed column: the value template as text plus the identities of the columns
 * it depends on.
 */
namespace ElbeRix.Flow.Engine.Model.UI.Grid.Packed
{
    using System;
    using System.Collections.Generic;
    using ElbeRix.Framework.Serialization;

    public class PackedComputedColumnTemplate : PackingContainer<PackedGridColumnTemplate>
    {
        public PackedString ValueTemplate { get; set; }

        public PackedObject<List<Guid>> DependencyColumnIdentities { get; set; }
    }
}
