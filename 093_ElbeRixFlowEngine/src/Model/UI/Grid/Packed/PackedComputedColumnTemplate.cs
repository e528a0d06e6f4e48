using ElbeRix.Framework.Serialization;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Model.UI.Grid.Packed
{
    /// <summary>
    /// Packed computed column, with its value template, the columns it depends on and whether it
    /// is scannable.
    /// </summary>
    public class PackedComputedColumnTemplate : PackingContainer<PackedGridColumnTemplate>
    {
        public PackedString ValueTemplate { get; set; }
        public PackedObject<List<Guid>> DependencyColumnIdentities { get; set; }
        public PackedBoolean Scannable { get; set; }
    }
}
