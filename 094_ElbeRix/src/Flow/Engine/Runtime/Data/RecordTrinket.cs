/*
 * Holds keyed record values built on a string-to-Trinket dictionary. Around them are a fluent
 * builder, adapters that expose records as row readers or named-value spaces, table data providers
 * that filter or skip rows, and a translator that renders expression nodes as SQLite SQL text. No
 * member changes a RecordTrinket's dictionary after construction. Conversions to variables, native
 * objects, tables and packed form walk that dictionary and call each member's own method, so
 * nested records are handled recursively. The readers follow a Read-then-index protocol: Read
 * advances to the next row, and the indexers only address the current row after Read has returned
 * true.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

using System.Globalization;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using ElbeRix.Framework.Collections;
using ElbeRix.Flow.Engine.Util.Errors;
using ElbeRix.Flow.Engine.Model.Processes;
using ElbeRix.Flow.Engine.Model.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.History;
using ElbeRix.Flow.Framework.Util;
using ElbeRix.Framework.Xml.Linq;
using ElbeRix.Flow.Engine.Programming.Runtime;
using ElbeRix.Flow.Engine.Runtime.Generic;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Scripting.Common;
using ElbeRix.Flow.Engine.Scripting.Compilation;
using ElbeRix.Flow.Engine.Scripting.Runtime;
using ElbeRix.Flow.Engine.Scripting.Translation;
using BindingFlags = System.Reflection.BindingFlags;
using Activator = ElbeRix.Framework.AppDomainScope.ActivatorN;
using ElbeRix.Flow.Engine.Runtime.Data.Packed;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Packed;
using ElbeRix.Flow.Engine.Runtime.Database;

#pragma warning disable 1591

namespace ElbeRix.Flow.Engine.Runtime.Data
{
	public class RecordTrinket : Trinket, ICanBePacked
	{
		public static RecordTrinket Empty
		{
			get { return empty; }
		}
		
		/// <summary>
		/// Because nothing mutates a record's dictionary after construction, one shared empty
		/// instance can serve every caller.
		/// </summary>
		private static RecordTrinket empty = new RecordTrinket(Enumerable.Empty<KeyValuePair<string, Trinket>>());
		
		public static RecordTrinket Single(string key, Trinket value)
		{
			// Goes through the two-sequence constructor, which pairs keys and values by position.
			return new RecordTrinket(key.Yield(), value.Yield());
		}
		
		public static RecordTrinket FromEnumerable<T>(IEnumerable<T> seq, Func<T, string> keySel, Func<T, Trinket> valueSel)
		{
			// ToDictionary throws if two non-null values get the same key from keySel. Pairs with
			// null values are dropped first, so their keys never collide.
			return new RecordTrinket(seq.Select(x => new KeyValuePair<string, Trinket>(keySel(x), valueSel(x))));
		}
		
		private readonly Dictionary<string, Trinket> dictionary = new Dictionary<string, Trinket>();

	    public RecordTrinket(IEnumerable<KeyValuePair<string, Trinket>> dictionary)
		{
	        if (dictionary == null) throw new ArgumentNullException("dictionary");
			// Null values are dropped, so ToVariable, ToNativeType, FindTreasures and CompareTo
			// can dereference every stored value without checks.
			this.dictionary = dictionary.Where(x => x.Value != null).ToDictionary(x => x.Key, x => x.Value);
		}

		public override WorkflowVariable ToVariable(string name)
		{
	        // Each member becomes a variable named after its key, so nested records become nested
	        // record variables.
	        return new RecordVariable(name, dictionary.Select(p => p.Value.ToVariable(p.Key)));
		}

		/// <summary>
		/// Pairs fields with values by position and stops at the shorter sequence. For example,
		/// fields a, b, c with two values store only a and b. Add throws on a repeated field.
		/// </summary>
		public RecordTrinket(IEnumerable<string> fields, IEnumerable<Trinket> values)
		{
			IEnumerator<string> fe = fields.GetEnumerator();
			IEnumerator<Trinket> te = values.GetEnumerator();
			
			while (fe.MoveNext() && te.MoveNext())
				dictionary.Add(fe.Current, te.Current);
		}

		public RecordTrinket(Dictionary<string, Trinket> dictionary)
		{
	        if (dictionary == null) throw new ArgumentNullException("dictionary");
			this.dictionary = dictionary.Where(x => x.Value != null).ToDictionary(x => x.Key, x => x.Value);
		}

		public override WorkflowVariable.VariableType VariableType
		{
			get	{ return WorkflowVariable.VariableType.Record; }
		}
		
		public override bool QuacksLike(WorkflowVariable variable)
		{
			// Structural match: every member the variable declares must exist here and match
			// recursively, while extra keys in this record are allowed. A record {a, b} therefore
			// quacks like a variable with member a only.
			return variable is RecordVariable && ((RecordVariable) variable).Members.All(m => ContainsKey(m.Key) && this[m.Key].QuacksLike(m.Value));
		}
		
		public bool ContainsKey(string key)
		{
			return dictionary.ContainsKey(key);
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
			// A missing key throws KeyNotFoundException, so callers check ContainsKey first.
			get { return dictionary[key]; }
		}
		
		public override bool Equals(object obj)
		{
			RecordTrinket rt = obj as RecordTrinket;
			// SequenceEqual compares key/value pairs in enumeration order, using Equals on both
			// key and value.
			return rt != null && dictionary.SequenceEqual(rt.dictionary);
		}
		
		public override int GetHashCode()
		{
			// Hashes at most 32 pairs so large records cost bounded work. XOR makes the result
			// independent of the order of those pairs.
			return dictionary == null ? 0 : dictionary.Take(Math.Min(dictionary.Count, 32)).Aggregate(0, (x, y) => x ^ y.GetHashCode());
		}

		public override object ToNativeType()
		{
			return dictionary.ToDictionary(x => x.Key, x => x.Value.ToNativeType());
		}

		public Dictionary<string, Trinket> ToDictionary()
		{
			// Returns a copy, so callers may change it without affecting this record.
			return new Dictionary<string, Trinket>(dictionary);
		}

		public override IEnumerable<Treasure> FindTreasures()
		{
			return dictionary.Values.SelectMany(t => t.FindTreasures());
		}

		public TrinketDictionary ToTrinketDictionary()
		{
			return new TrinketDictionary(dictionary);
		}

		public ITrinketSpace ToTrinketSpace()
		{
			return new RecordTrinketSpace(this);
		}

		public TableTrinket ToTableTrinket(IEnumerable<string> fields)
		{
			// Builds a one-row table whose columns are the given fields in the given order. A
			// field absent from this record throws KeyNotFoundException when the reader indexes
			// it.
			return new TableTrinket(MemoryTableTrinketDataProvider.FromReader(new RecordTrinketEnumerableReader(this.Yield(), fields), fields));
		}

		/// <summary>
		/// Orders records first by member count, then member by member in this record's enumeration
		/// order. For example, {a:1} against {a:2, b:0} returns -1 on count alone. A key missing
		/// from the other record returns -1. Any object that is not a record throws
		/// InvalidOperationException.
		/// </summary>
		public override int CompareTo(object obj)
		{
			RecordTrinket other = obj as RecordTrinket;
			if (other == null)
				throw new InvalidOperationException();

			int diff = dictionary.Count.CompareTo(other.dictionary.Count);
			if (diff != 0)
				return diff;

			foreach (KeyValuePair<string, Trinket> pair in dictionary)
			{
				Trinket t;
				if (!other.dictionary.TryGetValue(pair.Key, out t))
					return -1;

				diff = pair.Value.CompareTo(t);
				if (diff != 0)
					return diff;
			}

			// At this point diff is 0, either because every member compared equal or because both
			// records were empty.
			return diff;
		}

	    public PackingContainer Pack(PackingContext packingContext)
	    {
            // Keys and values come from the same unchanged dictionary, so the two parallel
            // sequences line up. The cast fails at enumeration if any value does not implement
            // ICanBePacked.
            return new PackedRecordTrinket { Trinkets = Packer.PackDictionary(dictionary.Keys, dictionary.Values.Cast<ICanBePacked>(), packingContext) };
	    }

		public RecordTrinket(PackedRecordTrinket packed, PackingContext packingContext)
		{
			// Rebuilds the dictionary from the form that Pack produces.
			this.dictionary = Unpacker.UnpackDictionary<Trinket>(packed.Trinkets, packingContext);
		}
	}
	
	/// <summary>
	/// Mutable staging area for a record. ToTrinket copies the entries, so later changes to the
	/// builder never reach records it already built.
	/// </summary>
	public class RecordTrinketBuilder
	{
		private readonly Dictionary<string, Trinket> dictionary = new Dictionary<string, Trinket>();

		public void Normalize(IComplexContents typeContents)
		{
			TypeNormalizer.Normalize(dictionary, typeContents);
		}
		
		public RecordTrinketBuilder With(string key, Trinket value)
		{
			// Throws ArgumentException on a repeated key, unlike Add, which overwrites. Returning
			// this allows chained With calls.
			dictionary.Add(key, value);
			return this;
		}
		
		public RecordTrinketBuilder With(string key, string value)
		{
			// The cast pins the call to the Trinket overload.
			return With(key, (Trinket) new StringTrinket(value));
		}
		
		public RecordTrinketBuilder With(string key, bool value)
		{
			return With(key, (Trinket) BooleanTrinket.Get(value));
		}
		
		public RecordTrinketBuilder With(string key, DateTime value)
		{
			return With(key, (Trinket) new DateTimeTrinket(value));
		}
		
		public RecordTrinketBuilder With(string key, Decimal value)
		{
			return With(key, (Trinket) new NumericTrinket(value));
		}
		
		public void Add(string key, Trinket value)
		{
			// Last write wins. A null value is kept here but dropped when ToTrinket builds the
			// record.
			dictionary[key] = value;
		}

		public IEnumerable<string> Keys
		{
			get { return dictionary.Keys; }
		}

		public bool ContainsKey(string key)
		{
			return dictionary.ContainsKey(key);
		}

		public RecordTrinket ToTrinket()
		{
			return new RecordTrinket(dictionary);
		}
	}
	
	public class RecordTrinketEnumerableReader : ITableTrinketReader
	{
		public static RecordTrinketEnumerableReader Single(RecordTrinket trinket)
		{
			// One-row reader whose columns are the record's own keys, in key order.
			return new RecordTrinketEnumerableReader(Enumerable.Repeat(trinket, 1), trinket.Keys);
		}

		private IEnumerator<RecordTrinket> enumerator;
		private readonly List<string> fields;

		public RecordTrinketEnumerableReader(IEnumerable<RecordTrinket> trinkets, IEnumerable<string> fields)
		{
			enumerator = trinkets.GetEnumerator();
			// Copied to a list so positional lookups are fixed and direct.
			this.fields = fields.ToList();
		}

		public Trinket this[int index]
		{
			// Maps a column position to a field name, then reads the current record. This is only
			// valid after Read has returned true.
			get { return enumerator.Current[fields[index]]; }
		}

		public Trinket this[string fieldName]
		{
			get { return enumerator.Current[fieldName]; }
		}

		public IEnumerable<Trinket> Trinkets
		{
			// Evaluated lazily, so the values come from whatever row is current when the sequence
			// is enumerated, not when the property is read.
			get { return fields.Select(f => this[f]); }
		}

		public void Dispose()
		{
			// The null check lets Dispose run more than once.
			if (enumerator != null)
			{
				enumerator.Dispose();
				enumerator = null;
			}
		}

		public bool Read()
		{
			// Returns false once every record has been read.
			return enumerator.MoveNext();
		}
	}
	
	public class RecordTrinketSpace : ITrinketSpace
	{
		private readonly RecordTrinket trinket;

		public RecordTrinketSpace(RecordTrinket trinket)
		{
			Arg.ThrowIfNull(trinket, "trinket");
			this.trinket = trinket;
		}

		public IEnumerable<string> Names
		{
			get { return trinket.Keys; }
		}

		public bool Contains(string name)
		{
			return trinket.ContainsKey(name);
		}

		public Trinket Read(string name)
		{
			// A missing name throws KeyNotFoundException, so callers check Contains first.
			return trinket[name];
		}
	}
	
	/// <summary>
	/// Presents the inner reader's rows with column positions remapped by name: index i reads
	/// column order[i]. With order ["b","a"], this[0] returns b. The indexers cast the inner reader
	/// to ITableTrinketRecord, so it must implement that interface.
	/// </summary>
	class ReorderedReader : ITableTrinketReader
	{
		readonly List<string> _order;
		ITableTrinketReader _inner;
		
		public ReorderedReader(ITableTrinketReader reader, IEnumerable<string> order)
		{
			_order = order.ToList();
			_inner = reader;
		}
		
		public Trinket this[string fieldName] 
		{
			get { return ((ITableTrinketRecord)_inner)[fieldName]; }
		}
		
		public Trinket this[int index]
		{
			get { return ((ITableTrinketRecord)_inner)[_order[index]]; }
		}
		
		public IEnumerable<Trinket> Trinkets 
		{
			// Yields columns in the reordered sequence, lazily against the current row.
			get { return _order.Select(f => this[f]); }
		}
		
		public void Dispose()
		{
			if (_inner != null)
			{
				_inner.Dispose();
				_inner = null;
			}
		}
		
		public bool Read() 
		{
			return _inner.Read();
		}
	}

    /// <summary>
    /// Wraps a filterable provider with a filter expression, its scope and the exclude flag. The
    /// provider filters natively when it accepts the expression; otherwise a full table scan
    /// applies the filter.
    /// </summary>
    internal class SelfFilteredTableTrinketDataProvider : SecondaryTableTrinketDataProvider
    {
        private readonly IFilterableTableTrinketDataProvider _provider;
        private readonly ICanBeEvaluated _evaluator;
        private readonly IExpressionScope _scope;
        private readonly bool _exclude;

        public SelfFilteredTableTrinketDataProvider(IFilterableTableTrinketDataProvider provider,
            ICanBeEvaluated evaluator, IExpressionScope scope, bool exclude)
            : base(provider)
        {
            _provider = provider;
            _evaluator = evaluator;
            _scope = scope;
            _exclude = exclude;
        }

        /// <summary>
        /// Uses an empty expression in an empty scope; _exclude stays false.
        /// </summary>
        public static SelfFilteredTableTrinketDataProvider NoFilter(IFilterableTableTrinketDataProvider provider)
        {
            return new SelfFilteredTableTrinketDataProvider(provider);
        }

        private SelfFilteredTableTrinketDataProvider(IFilterableTableTrinketDataProvider provider) : base(provider)
        {
            _provider = provider;
            _evaluator = new FlowScriptExpression("").Evaluator;
            _scope = new EmptyScope(true);
        }

        public override ITableTrinketReader GetReader()
        {
            // Asks the provider whether it can filter this expression itself. If not, the
            // full-scan path receives the same provider, scope, evaluator and exclude flag.
            if (_provider.CanUseFilter(_evaluator, _scope))
                return _provider.GetReader(_evaluator, _scope, _exclude, Enumerable.Empty<IOrderByClause>());
            else
                return FullTableScan.Filter(_provider, _scope, _evaluator, null, _exclude).GetReader();
        }

        internal ITableTrinketReader GetOrderedReader(IList<IOrderByClause> orderByClauses)
        {
            // When the provider supports these clauses, filtering and ordering happen in a single
            // reader. The fallback is given this wrapper rather than _provider.
            if (_provider.CanUseOrderBy(orderByClauses, _scope))
                return _provider.GetReader(_evaluator, _scope, _exclude, orderByClauses);
            else
                return FullTableScan.Order(this, orderByClauses).GetReader();
        }

        public bool SupportsOrdering
        {
            get { return _provider.SupportsOrdering; }
        }
    }
	
	internal class SkippedTableTrinketDataProvider : SecondaryTableTrinketDataProvider
	{
		private readonly int _skipCount;
		
		public SkippedTableTrinketDataProvider(ITableTrinketDataProvider inner, int skipCount)
			: base(inner)
		{
			_skipCount = skipCount;
		}

		public override int GetCardinality()
		{
		    // Never negative. For example, 10 rows with 3 skipped gives 7, and 5 rows with 8
		    // skipped gives 0.
		    return Math.Max(0, base.GetCardinality() - _skipCount);
		}
		
		public override ITableTrinketReader GetReader()
		{
			ITableTrinketReader inner = base.GetReader();

			// Advances the reader before handing it out, so the caller's first Read lands on row
			// skipCount + 1.
			for (int i = 0; i < _skipCount; i++)
				inner.Read();

			return inner;
		}
	}
}

namespace ElbeRix.Flow.Engine.Runtime.Data.SQLite.Packed
{
    /// <summary>
    /// Holds values only and has no behaviour of its own.
    /// </summary>
    public class PackedSQLiteTableProvider : PackingContainer
    {
        public PackingContainer Treasure { set; get; }
        public PackedString TableName { set; get; }
        public PackedString RowSchema { set; get; }
    }
}

namespace ElbeRix.Flow.Engine.Runtime.Data.SQLite
{
    public partial class SQLiteExpressionTranslator : IExpressionTranslator<string>
    {
        /// <summary>
        /// Column references are rendered by Symbol with a leading underscore, so Amount becomes
        /// _Amount.
        /// </summary>
        public SQLiteExpressionTranslator(IComplexContents rowType)
        {
            ExpressionScopeType = new TypeValue("_", rowType);
        }

        public TypeValue ExpressionScopeType { get; private set; }

        public string And(string left, string right)
        {
            // Operands are inserted as given. And(Or("x","y"),"z") yields "x or y and z", which
            // SQL reads as x or (y and z), so callers wrap operands with Parenthesized to keep
            // grouping.
            return string.Format("{0} and {1}", left, right);
        }

        public string Equals(string left, string right)
        {
            return string.Format("{0} = {1}", left, right);
        }

        public string Number(decimal value)
        {
            // Invariant culture keeps the decimal point a dot whatever the thread culture, so 1.5
            // stays "1.5".
            return value.ToString(CultureInfo.InvariantCulture);
        }

        public string Parenthesized(string expr)
        {
            return string.Format("({0})", expr);
        }

        public string String(string value)
        {
            // Doubling single quotes keeps the literal intact: it's becomes 'it''s'.
            return string.Format("'{0}'", value.Replace("'", "''"));
        }

        public string Symbol(string symbol)
        {
            return '_' + symbol;
        }

        public string Or(string left, string right)
        {
            return string.Format("{0} or {1}", left, right);
        }

        public bool SupportsFunction(string functionName)
        {
            // The match is case-insensitive. This list must stay in step with the cases
            // FunctionCall handles, or supported calls will throw there.
            functionName = functionName.ToLower();

            switch (functionName)
            {
                case "upper":
                case "lower":
                case "trim":
                case "min":
                case "max":
                case "round":
                case "replace":
                case "mid":
                case "isnull":
                case "left":
                case "right":
                    return true;
                default:
                    return false;
            }
        }

        public string FunctionCall(string functionName, IEnumerable<string> arguments)
        {
            functionName = functionName.ToLower();
            var args = arguments.ToList();

            switch (functionName)
            {
                case "upper":
                case "lower":
                case "trim":
                case "min":
                case "max":
                case "round":
                case "replace":
                    return CreateFunctionCall(functionName, args);

                case "mid":
                    MakeOneBased(args, 1);
                    return CreateFunctionCall("substr", args);

                case "isnull":
                    // SQLite's ifnull takes the same argument order.
                    return CreateFunctionCall("ifnull", args);

                case "left":
                    // SQLite substr is 1-based, so left(s, n) becomes substr(s, 1, n), the first n
                    // characters.
                    args.Insert(1, "1");
                    return CreateFunctionCall("substr", args);

                case "right":
                    // A negative start in substr counts from the end. A digit-only literal is
                    // negated directly, so right(s, 3) becomes substr(s, -3). Any other expression
                    // becomes substr(s, -1 * (n)), and the parentheses keep a compound n intact.
                    if (args[1].Cast<Char>().All(c => Char.IsDigit(c)))
                        args[1] = (-1*int.Parse(args[1])).ToString();
                    else
                        args[1] = string.Format("-1 * ({0})", args[1]);
                    return CreateFunctionCall("substr", args);

                default:
                    // Unlisted names throw. SupportsFunction lets callers check before
                    // translating.
                    throw new ExpressionTranslatorException(string.Format("The '{0}' function", functionName));
            }
        }

        private string CreateFunctionCall(string functionName, IEnumerable<string> arguments)
        {
            // Arguments are joined with a comma and a space, so upper with argument _a renders as
            // upper(_a).
            return functionName + "(" + StringAssistant.Join(", ", arguments.ToArray()) + ")";
        }

        public string NotEquals(string left, string right)
        {
            return string.Format("{0} <> {1}", left, right);
        }

        public string GreaterThan(string left, string right)
        {
            return string.Format("{0} > {1}", left, right);
        }

        public string GreaterThanOrEquals(string left, string right)
        {
            return string.Format("{0} >= {1}", left, right);
        }

        public string LessThan(string left, string right)
        {
            return string.Format("{0} < {1}", left, right);
        }

        public string LessThanOrEquals(string left, string right)
        {
            return string.Format("{0} <= {1}", left, right);
        }

        public string Plus(string left, string right)
        {
            return string.Format("{0} + {1}", left, right);
        }

        public string Times(string left, string right)
        {
            return string.Format("{0} * {1}", left, right);
        }

        public string Through(string left, string right)
        {
            // In SQLite two integer operands divide as integers, so 7 / 2 gives 3.
            return string.Format("{0} / {1}", left, right);
        }

        public string Minus(string left, string right)
        {
            return string.Format("{0} - {1}", left, right);
        }

        public string Like(string left, string right)
        {
            return string.Format("{0} like {1}", left, right);
        }

        public string Not(string expr)
        {
            // The operand is not parenthesized. Not("x and y") renders as "not x and y", which SQL
            // reads as (not x) and y.
            return string.Format("not {0}", expr);
        }
    }
}
