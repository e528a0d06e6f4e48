/*
 * Presents the fields of a table reader's current row as named values, falling back to an optional
 * parent scope for any name that is not one of the row's fields. Field names are fixed at
 * construction, while values are read from the reader at each call, so results follow whatever row
 * the reader is on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    class TableReaderTrinketSpace : ITrinketSpace
    {
        readonly ITableTrinketReader reader;
        readonly ITrinketSpace parentScope;
        /// <summary>
        /// Copied to an array once, so later changes to the passed sequence have no effect.
        /// </summary>
        readonly string[] fieldNames;

        public TableReaderTrinketSpace(ITableTrinketReader reader, IEnumerable<string> fieldNames, ITrinketSpace parentScopeOrNull = null)
        {
            this.reader = reader;
            this.fieldNames = fieldNames.ToArray();
            this.parentScope = parentScopeOrNull;
        }

        public IEnumerable<string> Names
        {
            get
            { // this should be a distinct set since parent scope should not share names except with @ prefixes
                if (parentScope == null)
                    return fieldNames;

                // Distinct drops any name present both here and in the parent.
                return fieldNames.Concat(parentScope.Names).Distinct();
            }
        }

        public bool Contains(string name)
        {
            if (fieldNames.Contains(name))
                return true;
            else if (parentScope != null)
                return parentScope.Contains(name);

            return false;
        }

        public ValueTask<Trinket> Read(string name)
        {
            // Row fields win over parent names of the same spelling.
            if (fieldNames.Contains(name))
                return new ValueTask<Trinket>(reader[name]);
            else if (parentScope != null)
                return parentScope.Read(name);

            // Reached only with no parent; with a parent, its Read decides what an unknown name
            // does.
            throw new TrinketNotFoundException(name);
        }

        public bool TryRead(string name, out ValueTask<Trinket> task)
        {
            if (Contains(name))
            {
                task = Read(name);
                return true;
            }

            task = default;
            return false;
        }
    }
}
