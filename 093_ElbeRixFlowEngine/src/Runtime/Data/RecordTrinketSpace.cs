/*
 * Exposes a record as a name-based trinket space, where each field name is a name and each field
 * value is returned as an already completed ValueTask.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    public class RecordTrinketSpace : ITrinketSpace
    {
        private readonly RecordTrinket _trinket;

        public RecordTrinketSpace(RecordTrinket trinket)
        {
            _trinket = trinket ?? throw new ArgumentNullException(nameof(trinket));
        }

        public IEnumerable<string> Names => _trinket.Keys;

        public bool Contains(string name)
        {
            return _trinket.ContainsKey(name);
        }

        public ValueTask<Trinket> Read(string name)
        {
            // A missing name throws from the record's dictionary indexer. TryRead is the
            // non-throwing form.
            return new ValueTask<Trinket>(_trinket[name]);
        }

        public bool TryRead(string name, out ValueTask<Trinket> task)
        {
            // The out value is a default task whenever the name is missing and false is returned.
            task = default(ValueTask<Trinket>);
            if (!_trinket.TryGetValue(name, out var t)) return false;

            task = new ValueTask<Trinket>(t);
            return true;
        }
    }
}
