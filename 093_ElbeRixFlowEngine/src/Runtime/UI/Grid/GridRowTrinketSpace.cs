/*
 * Exposes one grid row as a trinket space: each column's output name resolves to this row's cell
 * at that column's ordinal, converted with ToTrinket(false). The row is read on every call, so the
 * values reflect the cells at the time of reading.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Runtime.UI.Grid
{
    class GridRowTrinketSpace : ITrinketSpace
    {
        private readonly GridRow row;
        private readonly GridColumnCollection columns;

        public GridRowTrinketSpace(GridRow row, GridColumnCollection columns)
        {
            this.row = row;
            this.columns = columns;
        }

        public IEnumerable<string> Names => columns.Select(c => c.OutputName);

        public bool Contains(string name)
        {
            return columns.ContainsColumn(name);
        }

        /// <summary>
        /// Returns false for names that are not columns of this grid, leaving task as default
        /// instead of throwing.
        /// </summary>
        public bool TryRead(string name, out ValueTask<Trinket> task)
        {
            if (columns.TryGetOrdinal(name, out var ordinal))
            {
                task = Read(ordinal);
                return true;
            }
            else
            {
                task = default(ValueTask<Trinket>);
                return false;
            }
        }

        public ValueTask<Trinket> Read(string name)
        {
            return Read(columns.GetOrdinal(name));
        }

        private ValueTask<Trinket> Read(int ordinal)
        {
            return row[ordinal].ToTrinket(false);
        }
    }
}
