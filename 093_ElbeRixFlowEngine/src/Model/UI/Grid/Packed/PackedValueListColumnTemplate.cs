/*
 * Packed form of ValueListColumnTemplate, which fills these fields in Pack and reads them back in
 * its packed constructor. The shared column data sits in the PackedGridColumnTemplate parent
 * layer, and the expressions and the source column are kept as strings.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI.Grid.Packed
{
    public class PackedValueListColumnTemplate : PackingContainer<PackedGridColumnTemplate>
    {
        public PackedString SourceExpression { get; set; }
        public PackedString RowTextExpression { get; set; }
        public PackedString KeyExpression { get; set; }
        public PackedBoolean SelectKey { get; set; }
        public PackedString SourceColumnOrNull { get; set; }
        public PackedObject<List<Guid>> DependencyColumnIdentities { get; set; }
        public PackedBoolean IsEditableForNew { get; set; }
    }
}
