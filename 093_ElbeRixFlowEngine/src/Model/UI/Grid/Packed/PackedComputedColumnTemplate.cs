using ElbeRix.Framework.Serialization;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Model.UI.Grid.Packed
{
    /// <summary>
    /// Packed computed column, with its value template and the columns it depends on.
    /// </summary>
    public class PackedComputedColumnTemplate : PackingContainer<PackedGridColumnTemplate>
    {
        public PackedString ValueTemplate { get; set; }
        public PackedObject<List<Guid>> DependencyColumnIdentities { get; set; }
    }
}
