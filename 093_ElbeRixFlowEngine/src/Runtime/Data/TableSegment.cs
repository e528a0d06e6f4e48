/*
 * Keeps its own copy of a table's rows and converts it to and from packed form. Pack passes each
 * row to Packer.PackMany. The packed constructor rebuilds each TrinketRow from a PackedTrinketRow
 * using the same context.
 */
using System.Collections.Generic;
using System.Linq;

using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;

using ElbeRix.Flow.Engine.Runtime.Data.Packed;


namespace ElbeRix.Flow.Engine.Runtime.Data
{
    public class TableSegment : ICanBePacked, ITypeConvertable
    {
        readonly List<TrinketRow> rows;

        public TableSegment(IEnumerable<TrinketRow> rows)
        {
            Arg.ThrowIfNull(rows, "rows");
            // Rows are copied, so Rows is a list owned by this segment and is not tied to the
            // caller's sequence.
            this.rows = rows.ToList();
        }

        public IList<TrinketRow> Rows { get { return rows; } }

        public PackingContainer Pack(PackingContext packingContext)
        {
            // Each row is cast to ICanBePacked, so packing throws if a row does not implement it.
            return new PackedTableSegment
            {
                Rows = Packer.PackMany(rows.Cast<ICanBePacked>(), packingContext)
            };
        }

        public TableSegment(PackedTableSegment packed, PackingContext context)
        {
            rows = packed.Rows.Value<PackedTrinketRow>().Select(r => new TrinketRow(r, context)).ToList();
        }
    }
}
