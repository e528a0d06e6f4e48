/*
 * Holds a record as a map from field names to trinkets, and converts it to and from workflow
 * variables, native dictionaries, single-row tables, trinket spaces and packed form. No member
 * changes the map after construction. The constructors decide whether null values are dropped and
 * whether the caller's dictionary is copied or kept. QuacksLike, EnsureTablesStoredOptimally and
 * FindTreasures walk into the values, and the first two recurse through nested records.
 */
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model.Variables;
using System;
using System.Collections.Generic;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Engine.Scripting.Runtime;
using RecordVariable = ElbeRix.Flow.Engine.Model.Variables.RecordVariable;
using ElbeRix.Flow.Engine.Runtime.Data.Packed;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    public sealed class RecordTrinket : Trinket, ICanBePacked, ITypeConvertable
    {
        /// <summary>
        /// Replaced by every constructor except the field/value one, which fills this initial
        /// instance with Add.
        /// </summary>
        private readonly Dictionary<string, Trinket> dictionary = new Dictionary<string, Trinket>();
        /// <summary>
        /// Shared instance with no fields, built through the enumerable constructor.
        /// </summary>
        private static readonly RecordTrinket empty = new RecordTrinket(Enumerable.Empty<KeyValuePair<string, Trinket>>());

        public static RecordTrinket Empty { get { return empty; } }

        public static RecordTrinket Single(string key, Trinket value)
        {
            // Goes through the field/value constructor, so the value is stored even when it is
            // null.
            return new RecordTrinket(key.Yield(), value.Yield());
        }

        public static RecordTrinket FromEnumerable<T>(IEnumerable<T> seq, Func<T, string> keySel, Func<T, Trinket> valueSel)
        {
            return new RecordTrinket(seq.Select(x => new KeyValuePair<string, Trinket>(keySel(x), valueSel(x))));
        }

        public static async Task<RecordTrinket> FromEnumerableAsync<T>(IEnumerable<T> seq, Func<T, string> keySel, Func<T, Task<Trinket>> valueSel)
        {
            return new RecordTrinket(await seq.SelectAsync(async x =>
            {
                var key = keySel(x);
                var value = await valueSel(x);
                return new KeyValuePair<string, Trinket>(key, value);
            }));
        }

        public static async System.Threading.Tasks.ValueTask<RecordTrinket> FromEnumerableValueAsync<T>(IEnumerable<T> seq, Func<T, string> keySel, Func<T, System.Threading.Tasks.ValueTask<Trinket>> valueSel)
        {
            var dictAsync = seq.ToAsyncEnumerable().SelectAwait(async x =>
            {
                var key = keySel(x);
                var value = await valueSel(x);

                return new KeyValuePair<string, Trinket>(key, value);
            });
            
            // isSafe true makes the constructor keep this dictionary as built, skipping the
            // null-removal pass; ToDictionaryAsync throws on a repeated key.
            return new RecordTrinket(await dictAsync.ToDictionaryAsync(x => x.Key, x => x.Value), true);
        }

        public RecordTrinket(IEnumerable<KeyValuePair<string, Trinket>> dictionary)
        {
            if (dictionary == null) throw new ArgumentNullException(nameof(dictionary));
            // Entries with null values are dropped, and ToDictionary throws ArgumentException when
            // a key appears twice.
            this.dictionary = dictionary.Where(x => x.Value != null).ToDictionary(x => x.Key, x => x.Value);
        }

        public override async ValueTask<WorkflowVariable> ToVariable(string name)
        {
            var name1 = name;
            var workflowVariableTasks =
                await dictionary.SelectAsyncValue(p => p.Value.ToVariable(p.Key));
            return new RecordVariable(name1, workflowVariableTasks);
        }

        public RecordTrinket(IEnumerable<string> fields, IEnumerable<Trinket> values)
        {
            using (var fe = fields.GetEnumerator())
            using (var ve = values.GetEnumerator())
            {
                // Pairs the sequences positionally and stops at the shorter one: fields [a, b, c]
                // with values [1, 2] gives {a:1, b:2}. Duplicate field names throw from Add.
                while (fe.MoveNext() && ve.MoveNext())
                {
                    dictionary.Add(fe.Current, ve.Current);
                }
            }
        }

        public RecordTrinket(Dictionary<string, Trinket> dictionary)
        {
            if (dictionary == null) throw new ArgumentNullException(nameof(dictionary));
            // RemoveNulls builds a new dictionary, so later edits to the caller's dictionary do
            // not reach this record.
            this.dictionary = RemoveNulls(dictionary);
        }

        public RecordTrinket(Dictionary<string, Trinket> dictionary, bool isSafe)
        {
            if (dictionary == null) throw new ArgumentNullException(nameof(dictionary));
            // With isSafe true the caller's dictionary instance is kept, and it stays shared with
            // the caller.
            this.dictionary = isSafe ? dictionary : RemoveNulls(dictionary);
        }

        private Dictionary<string, Trinket> RemoveNulls(IDictionary<string, Trinket> dict)
        {
            return dict.Where(x => x.Value != null).ToDictionary(x => x.Key, x => x.Value);
        }

        public override WorkflowVariable.VariableType VariableType
        {
            get { return WorkflowVariable.VariableType.Record; }
        }

        public override bool QuacksLike(WorkflowVariable variable)
        {
            var ssvc = variable as RecordVariable;
            // Every member of the variable must exist here and match recursively, while extra
            // record fields are ignored: {a, b} quacks like a record variable with member a, but
            // {a} does not match one with a and b.
            return ssvc != null && ssvc.Members.All(m => ContainsKey(m.Key) && this[m.Key].QuacksLike(m.Value));
        }

        public bool ContainsKey(string key)
        {
            return dictionary.ContainsKey(key);
        }

        public bool TryGetValue(string key, out Trinket value)
        {
            return dictionary.TryGetValue(key, out value);
        }

        public IEnumerable<string> Keys
        {
            get { return dictionary.Keys; }
        }

        public IEnumerable<Trinket> Values
        {
            get { return dictionary.Values; }
        }

        public Trinket this[string key]
        {
            get { return dictionary[key]; }
        }

        public override bool Equals(object obj)
        {
            var other = obj as RecordTrinket;
            // Compares the key/value pairs one by one in each dictionary's enumeration order.
            return other != null && dictionary.SequenceEqual(other.dictionary);
        }

        public override int GetHashCode()
        {
            if (dictionary == null) return 0;
            // XORs the hashes of at most the first 32 pairs, so a 40-field record hashes only its
            // first 32 entries.
            return dictionary.Take(Math.Min(dictionary.Count, 32)).Aggregate(0, (x, y) => x ^ y.GetHashCode());
        }

        public override object ToNativeType()
        {
            // Converts each value to its native form, which gives nested records nested
            // dictionaries.
            return dictionary.ToDictionary(x => x.Key, x => x.Value.ToNativeType());
        }

        public Dictionary<string, Trinket> ToDictionary()
        {
            // Returns a copy, so callers can change it without affecting this record.
            return new Dictionary<string, Trinket>(dictionary);
        }

        public async ValueTask<RecordTrinket> EnsureTablesStoredOptimally(ITableTrinketFactory tableFactory)
        {
            var optimizedTrinkets = new List<KeyValuePair<string, Trinket>>();

            foreach (var (trinketName, trinket) in dictionary.Select(x => (x.Key, x.Value)))
            {
                Trinket optimizedTrinket = trinket;
                // Tables backed by a SQLite or treasure provider stay as they are, and any other
                // table is copied through the factory. Nested records are processed recursively,
                // and all other values pass through unchanged.
                if (trinket.IsTable() &&
                    !(trinket.AsTable().Provider is SQLiteTableProvider) &&
                    !(trinket.AsTable().Provider is TreasureTableTrinketDataProvider))
                {
                    optimizedTrinket = await trinket.AsTable().MakePrimaryCopy(tableFactory);
                }
                else if (trinket.IsRecord())
                {
                    optimizedTrinket = await trinket.AsRecord().EnsureTablesStoredOptimally(tableFactory);
                }

                optimizedTrinkets.Add(new KeyValuePair<string, Trinket>(trinketName, optimizedTrinket));
            }

            // Builds a new record, so the original is left untouched.
            return new RecordTrinket(optimizedTrinkets);
        }

        public override IAsyncEnumerable<Treasure> FindTreasures()
        {
            // Concatenates the treasures of every value in dictionary order.
            return dictionary.Values.ToAsyncEnumerable().SelectMany(i => i.FindTreasures());
        }

        public TrinketDictionary ToTrinketDictionary()
        {
            return new TrinketDictionary(dictionary);
        }

        public ITrinketSpace ToTrinketSpace()
        {
            return new RecordTrinketSpace(this);
        }

        public async Task<TableTrinket> ToTableTrinket(IEnumerable<string> fields)
        {
            // Produces a one-row table: the reader yields this record once and reads only the
            // listed fields.
            return new TableTrinket(await MemoryTableTrinketDataProvider.FromReader(
                new RecordTrinketEnumerableReader(this.Yield(), fields), fields));
        }
        
        public override T Accept<T>(ITrinketVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public override int CompareTo(object obj)
        {
            var rhs = obj as RecordTrinket;

            if (rhs == null) throw new InvalidOperationException();

            // Orders by field count first: a 1-field record sorts before a 2-field one, whatever
            // their values.
            int result = dictionary.Count.CompareTo(rhs.dictionary.Count);
            if (result != 0) return result;

            foreach (var p in dictionary)
            {
                // When counts match, a key missing from rhs sorts this record first. Otherwise the
                // first non-zero value comparison decides, and 0 means every value compared equal.
                if (!rhs.dictionary.TryGetValue(p.Key, out var other)) return -1;
                int comparisonResult = p.Value.CompareTo(other);
                if (comparisonResult != 0) return comparisonResult;
            }

            return result;
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            // Keys and values are packed together, which requires every value to implement
            // ICanBePacked.
            return new PackedRecordTrinket
            {
                Trinkets = dictionary.Keys
                    .PackDictionary(dictionary.Values.Cast<ICanBePacked>(), packingContext)
            };
        }

        public RecordTrinket(PackedRecordTrinket packed,PackingContext packingContext)
        {
            // Rebuilds the map from packed form as Pack wrote it, with no null-removal pass.
            this.dictionary = packed.Trinkets.UnpackDictionary<Trinket>(packingContext);
        }
    }
}
