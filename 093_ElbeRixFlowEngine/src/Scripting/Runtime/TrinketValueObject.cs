/*
 * Wraps a script value (a Trinket) as an IValue so the expression evaluator can apply operators,
 * member access, queries and updates to it. Binary operators first unwrap the right operand with
 * ThrowIfUndefined, then try cases in a fixed order using TrinketConvert.CanConvert, and return
 * UndefinedValue when no case fits. Booleans and empty strings are routed to shared static
 * instances by the Create overloads and the implicit conversions. Table operations either wrap the
 * table's data provider lazily, when the provider can filter or order itself, or fall back to
 * FullTableScan. Map and Update evaluate expressions once per row or record inside scopes built
 * from that record or table reader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting.Compilation;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes;
using ElbeRix.Flow.Engine.Scripting.Designtime;
using ElbeRix.Flow.Engine.Scripting.Runtime.Util;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Scripting.Runtime {
	public class TrinketValueObject : IValue {
		/// <summary>
		/// Shared instances handed out by the Create overloads, so boolean results and empty
		/// strings reuse one object instead of allocating a new wrapper each time.
		/// </summary>
		public static readonly TrinketValueObject FalseBooleanTrinketValueObject = new TrinketValueObject(BooleanTrinket.False);
		public static readonly TrinketValueObject TrueBooleanTrinketValueObject = new TrinketValueObject(BooleanTrinket.True);
		public static readonly TrinketValueObject EmptyStringTrinketValueObject = new TrinketValueObject(StringTrinket.Empty);

		private static TrinketValueObject Create(BooleanTrinket trinket) => (trinket.Value) ? TrueBooleanTrinketValueObject : FalseBooleanTrinketValueObject;
		public static TrinketValueObject Create(bool value) => (value) ? TrueBooleanTrinketValueObject : FalseBooleanTrinketValueObject;
		/// <summary>
		/// Any zero-length string collapses to the shared empty instance; the string overload below
		/// treats null the same way as an empty string.
		/// </summary>
		public static TrinketValueObject Create(StringTrinket trinket) => trinket.Value.Length == 0 ? EmptyStringTrinketValueObject : new TrinketValueObject(trinket);
		public static TrinketValueObject Create(string value) => string.IsNullOrEmpty(value) ? EmptyStringTrinketValueObject : new TrinketValueObject(StringTrinket.Create(value));
		/// <summary>
		/// Used by Iterate to turn each character of a string into its own one-character string
		/// value.
		/// </summary>
		private static TrinketValueObject Create(char value) => new TrinketValueObject(StringTrinket.Create(value.ToString()));
		public static TrinketValueObject Create(NumericTrinket trinket) => new TrinketValueObject(trinket);
		public static TrinketValueObject Create(TableTrinket trinket) => new TrinketValueObject(trinket);
		public static TrinketValueObject Create(RecordTrinket trinket) => new TrinketValueObject(trinket);
		public static TrinketValueObject Create(DateTimeTrinket trinket) => new TrinketValueObject(trinket);
		/// <summary>
		/// Booleans and strings are routed to their own overloads so they also get the shared
		/// instances; every other trinket type is wrapped directly.
		/// </summary>
		public static TrinketValueObject Create(Trinket trinket) => trinket is BooleanTrinket b ? Create(b) : trinket is StringTrinket s ? Create(s) : new TrinketValueObject(trinket);

		/// <summary>
		/// Private, so callers go through Create or the implicit operators, which keep the
		/// shared-instance rules.
		/// </summary>
		private TrinketValueObject(Trinket trinket) {
			Trinket = trinket;
		}
  
		public Trinket Trinket { get; }

		public static implicit operator TrinketValueObject(StringTrinket t) => Create(t);
		public static implicit operator TrinketValueObject(NumericTrinket t) => new TrinketValueObject(t);
		public static implicit operator TrinketValueObject(DateTimeTrinket t) => new TrinketValueObject(t);
		public static implicit operator TrinketValueObject(BooleanTrinket t) => Create(t);
		public static implicit operator TrinketValueObject(RecordTrinket t) => new TrinketValueObject(t);
		public static implicit operator TrinketValueObject(TableTrinket t) => new TrinketValueObject(t);
		public static implicit operator TrinketValueObject(BinaryStreamTrinket t) => new TrinketValueObject(t);

		public string Alias { get; set; }

		/// <summary>
		/// Cases are tried in order: number plus number, date plus number (in days), then string
		/// concatenation. A pair that converts to numbers is therefore summed rather than joined.
		/// ThrowIfNaN on either operand throws instead of producing a result.
		/// </summary>
		public async ValueTask<IValue> Plus(IValue other) {
			Trinket lt = ThrowIfUndefined(other);
			if (TrinketConvert.CanConvert<NumericTrinket>(Trinket) && TrinketConvert.CanConvert<NumericTrinket>(lt))
					return Create(NumericTrinket.Create(Trinket.ThrowIfNaN().DecimalValue + lt.ThrowIfNaN().DecimalValue));
			if (TrinketConvert.CanConvert<DateTimeTrinket>(Trinket) && TrinketConvert.CanConvert<NumericTrinket>(lt)) {
					var d = TrinketConvert.ConvertToDateTimeTrinket(Trinket).Value;
					// The number counts days, so 1.5 moves the date forward by 36 hours.
					return Create(new DateTimeTrinket(d.AddDays((double)TrinketConvert.ConvertToNumericTrinket(lt).Value!.Value)));
			}
			if (TrinketConvert.CanConvert<StringTrinket>(Trinket) && TrinketConvert.CanConvert<StringTrinket>(lt))
					return await Concat(other);
			return new UndefinedValue();
		}

		/// <summary>
		/// Tables and records combine into one concatenated table; any other pair falls through to
		/// string joining. An undefined right operand throws rather than returning undefined.
		/// </summary>
		public async ValueTask<IValue> Concat(IValue other) {
			Trinket lt = ThrowIfUndefined(other);
			if ((Trinket is TableTrinket || Trinket is RecordTrinket) && (lt is TableTrinket || lt is RecordTrinket)) {
					// Column names come from the left operand only, and a record on either side is
					// turned into a table with these fields, so both sides are read with the
					// left's column set.
					var fields = Trinket is RecordTrinket rt ? rt.Keys.ToList() : (Trinket as TableTrinket).FieldNames.ToList();
					TableTrinket lrt = null;
					TableTrinket rrt = null;
					if (Trinket.IsTable()) {
						lrt = Trinket.AsTable();
					} else {
						lrt = await Trinket.AsRecord().ToTableTrinket(fields);
					}
					if (lt.IsTable()) {
						rrt = lt.AsTable();
					} else {
						rrt = await lt.AsRecord().ToTableTrinket(fields);
				}
					var result = new TableTrinket(new ConcatenatedTableTrinketDataProvider(lrt.Provider, rrt.Provider));
					// Repeated concatenation nests providers one level deeper each time. Once the
					// depth passes 128, the result is copied into one in-memory primary table
					// instead of keeping the nested chain.
					if (result.Provider is SecondaryTableTrinketDataProvider p && p.GetDepth() > 128) {
							result = await result.MakePrimaryCopy(TableTrinketFactory.StoreInMemoryFactory());
					}
					return Create(result);
			}
			if (TrinketConvert.CanConvert<StringTrinket>(Trinket) && TrinketConvert.CanConvert<StringTrinket>(lt))
					return Create(StringTrinket.Create(TrinketConvert.ConvertToStringTrinket(Trinket).Value + TrinketConvert.ConvertToStringTrinket(lt).Value));
			return new UndefinedValue();
		}

		/// <summary>
		/// Number minus number subtracts; date minus date gives whole days; date minus number moves
		/// the date back by that many days. Anything else is undefined.
		/// </summary>
		public IValue Minus(IValue other) {
			Trinket lt = ThrowIfUndefined(other);
			if (TrinketConvert.CanConvert<NumericTrinket>(Trinket) && TrinketConvert.CanConvert<NumericTrinket>(lt))
					return Create(NumericTrinket.Create(Trinket.ThrowIfNaN().DecimalValue - lt.ThrowIfNaN().DecimalValue));
			if (TrinketConvert.CanConvert<DateTimeTrinket>(Trinket) && TrinketConvert.CanConvert<DateTimeTrinket>(lt)) {
					var left = TrinketConvert.ConvertToDateTimeTrinket(Trinket).Value;
					var right = TrinketConvert.ConvertToDateTimeTrinket(lt).Value;
					// Math.Floor rounds toward negative infinity: 2.5 days apart gives 2, and -0.5
					// days gives -1.
					return Create(NumericTrinket.Create(Math.Floor((decimal)left.Subtract(right).TotalDays)));
			}
			if (TrinketConvert.CanConvert<DateTimeTrinket>(Trinket) && TrinketConvert.CanConvert<NumericTrinket>(lt)) {
					var left = TrinketConvert.ConvertToDateTimeTrinket(Trinket).Value;
					var right = TrinketConvert.ConvertToNumericTrinket(lt).Value!.Value;
					return Create(new DateTimeTrinket(left.AddDays(-1.0*(double)right)));
			}
			return new UndefinedValue();
		}
		/// <summary>
		/// Decimal multiplication throws OverflowException when the product exceeds the decimal
		/// range, rather than yielding undefined.
		/// </summary>
		public IValue Times(IValue other) {
			Trinket lt = ThrowIfUndefined(other);
			if (TrinketConvert.CanConvert<NumericTrinket>(Trinket) && TrinketConvert.CanConvert<NumericTrinket>(lt))
					return Create(NumericTrinket.Create(Trinket.ThrowIfNaN().DecimalValue * lt.ThrowIfNaN().DecimalValue));
			return new UndefinedValue();
		}
		
		/// <summary>
		/// Decimal % keeps the sign of the left operand, so -7 mod 3 gives -1; a zero right operand
		/// throws DivideByZeroException.
		/// </summary>
		public IValue Mod(IValue other) {
			Trinket lt = ThrowIfUndefined(other);
			if (TrinketConvert.CanConvert<NumericTrinket>(Trinket) && TrinketConvert.CanConvert<NumericTrinket>(lt))
					return Create(NumericTrinket.Create(Trinket.ThrowIfNaN().DecimalValue % lt.ThrowIfNaN().DecimalValue));
			return new UndefinedValue();
		}
		
		/// <summary>
		/// Division of decimals; a zero divisor throws DivideByZeroException instead of returning
		/// undefined.
		/// </summary>
		public IValue Through(IValue other) {
			Trinket lt = ThrowIfUndefined(other);
			if (TrinketConvert.CanConvert<NumericTrinket>(Trinket) && TrinketConvert.CanConvert<NumericTrinket>(lt))
					return Create(NumericTrinket.Create(Trinket.ThrowIfNaN().DecimalValue / lt.ThrowIfNaN().DecimalValue));
			return new UndefinedValue();
		}
		
		public IValue UnaryMinus() {
			if (TrinketConvert.CanConvert<NumericTrinket>(Trinket))
					return Create(NumericTrinket.Create(Trinket.ThrowIfNaN().DecimalValue * decimal.MinusOne));
			return new UndefinedValue();
		}

		/// <summary>
		/// Turns a record into a table whose rows come from the record's dictionary and whose
		/// columns are the record's keys. Nil records throw, and other types are undefined.
		/// </summary>
		public IValue UnaryTimes() {
			ThrowIfIAmNil();
			if (Trinket is RecordTrinket r) {
				return new TableTrinket(new MemoryTableTrinketDataProvider(Monads.Yield(r.ToDictionary()).ToList(), r.Keys)).ToIValue();
			}
			return new UndefinedValue();
		}

		/// <summary>
		/// ThrowIfUndefined runs outside the try, so an undefined operand still throws. A CompareTo
		/// failure, such as comparing incompatible types, becomes undefined instead. The other
		/// three comparisons follow the same pattern.
		/// </summary>
		public IValue GreaterThan(IValue other) {
			Trinket lt = ThrowIfUndefined(other);
			try {
				return Create(Trinket.CompareTo(lt) > 0);
			} catch {
				return new UndefinedValue();
			}
		}

		public IValue GreaterThanOrEquals(IValue other) {
			Trinket lt = ThrowIfUndefined(other);
			try {
				return Create(Trinket.CompareTo(lt) >= 0);
			} catch {
				return new UndefinedValue();
			}
		}

		public IValue LessThan(IValue other) {
			Trinket lt = ThrowIfUndefined(other);
			try {
				return Create(Trinket.CompareTo(lt) < 0);
			} catch {
				return new UndefinedValue();
			}
		}

		public IValue LessThanOrEquals(IValue other) {
			Trinket lt = ThrowIfUndefined(other);
			try {
				return Create(Trinket.CompareTo(lt) <= 0);
			} catch {
				return new UndefinedValue();
			}
		}

		/// <summary>
		/// Comparison with the nil marker checks only whether this value is a nil record. A
		/// comparison that throws counts as not equal, so Equals and NotEquals stay complementary.
		/// </summary>
		public IValue Equals(IValue other) {
			if (other is NilComparisonValue)
				return IsNil;
			Trinket lt = ThrowIfUndefined(other);
			try {
				return Create(Trinket.NcEquals(lt));
			} catch {
				return Create(false);
			}
		}
		
		/// <summary>
		/// Both sides are converted to strings without a CanConvert check, so a failed conversion
		/// propagates instead of giving undefined. The match itself is done by StringSqlLike.
		/// </summary>
		public IValue Like(IValue other) {
			Trinket lt = ThrowIfUndefined(other);
			var l = TrinketConvert.ConvertToStringTrinket(Trinket).Value;
			var o = TrinketConvert.ConvertToStringTrinket(lt).Value;
			return Create(StringSqlLike.SqlLike(l,o));
		}

		/// <summary>
		/// Mirrors Equals: the nil case inverts IsNil, and a comparison that throws counts as
		/// unequal.
		/// </summary>
		public IValue NotEquals(IValue other) {
			if (other is NilComparisonValue)
				return IsNil.IsTruthy ? FalseBooleanTrinketValueObject : TrueBooleanTrinketValueObject;
			Trinket lt = ThrowIfUndefined(other);
			try {
				return Create(!Trinket.NcEquals(lt));
			} catch { 
				return Create(true);
			}
		}

		/// <summary>
		/// Both operands are already evaluated before this runs, so there is no short-circuiting
		/// here. If either side does not convert to a boolean, the result is undefined.
		/// </summary>
		public IValue And(IValue other) {
			Trinket lt = ThrowIfUndefined(other);
			if (TrinketConvert.CanConvert<BooleanTrinket>(Trinket) && TrinketConvert.CanConvert<BooleanTrinket>(lt))
					return Create(TrinketConvert.ConvertToBooleanTrinket(Trinket).Value && TrinketConvert.ConvertToBooleanTrinket(lt).Value);
			return new UndefinedValue();
		}
		
		public IValue Or(IValue other) {
			Trinket lt = ThrowIfUndefined(other);
			if (TrinketConvert.CanConvert<BooleanTrinket>(Trinket) && TrinketConvert.CanConvert<BooleanTrinket>(lt))
					return Create(TrinketConvert.ConvertToBooleanTrinket(Trinket).Value || TrinketConvert.ConvertToBooleanTrinket(lt).Value);
			return new UndefinedValue();
		}
		
		public IValue Not() {
			if (TrinketConvert.CanConvert<BooleanTrinket>(Trinket))
					return Create(!TrinketConvert.ConvertToBooleanTrinket(Trinket).Value);
			return new UndefinedValue();
		}

		/// <summary>
		/// On a record, the symbol is looked up as a key, and a missing key gives undefined. On a
		/// table, a column name is checked before a function name, so a column shadows a function
		/// of the same name. A function name binds this value as the first argument. An empty table
		/// answers any remaining name with an empty tuple.
		/// </summary>
		public async ValueTask<IValue> Dot(string symbol) {
			ThrowIfIAmNil();
			if (Trinket is RecordTrinket rt) {
					if (rt.ContainsKey(symbol))
						return Create(rt[symbol]);
			} else {
					var dottable = Trinket;
					if (dottable is TableTrinket table) {
						if (table.FieldNames.Contains(symbol)) {
							// The tuple holds a delegate: the column is read through a fresh
							// reader only when the tuple's members are requested, and the reader
							// is disposed after the list is built.
							return Create(new TupleTrinket(async () => {
								using (var enumerator = await table.GetReader()) {
									return await enumerator.GetColumn(symbol).ToListAsync();
								}
							}));
						} else if (Functions.UfcsableFunctionsForTables.Any(f => f.Equals(symbol, StringComparison.OrdinalIgnoreCase))) {
								return new UfcsedFunctionValue(Functions.GetStandardFunctionValue(symbol), this);
						} else if (await table.Provider.GetCardinality() == 0) {
							return Create(new TupleTrinket(() => Task.FromResult(Enumerable.Empty<Trinket>())));
						}
					} else if (Trinket is SimpleTrinket && 
									Functions.UfcsableFunctionsForSimpleValues.Any(f => f.Equals(symbol, StringComparison.OrdinalIgnoreCase))) {
						return new UfcsedFunctionValue(Functions.GetStandardFunctionValue(symbol), this);
					}
			}
			return new UndefinedValue();
		}

		/// <summary>
		/// Values that do not convert to a boolean count as false rather than throwing.
		/// </summary>
		public bool IsTruthy => TrinketConvert.CanConvert<BooleanTrinket>(Trinket) && TrinketConvert.ConvertToBooleanTrinket(Trinket).Value;

		public IValue IsNil => Trinket is NilRecordTrinket ? TrueBooleanTrinketValueObject : FalseBooleanTrinketValueObject;

		/// <summary>
		/// The scope is frozen once, then passed to whichever filter path is used. Providers that
		/// can filter themselves get a lazy wrapper, and all others are scanned in full.
		/// aliasOrNull reaches only the full-scan path. Values that are not tables give undefined.
		/// </summary>
		public async ValueTask<IValue> Filter(ICanBeEvaluated evaluator, string aliasOrNull, IExpressionScope expressionScope, bool exclude) {
			var t = Trinket;
			if (t is TableTrinket table) {
				var frozen = await evaluator.FreezeScope(expressionScope);
				if (table.Provider is IFilterableTableTrinketDataProvider f) {
					return new TableTrinket(
						new SelfFilteredTableTrinketDataProvider(f, evaluator, frozen, exclude)).ToIValue();
				} else {
					return FullTableScan.Filter(table.Provider, frozen, evaluator, aliasOrNull, exclude).ToIValue();
				}
			}
			return new UndefinedValue();
		}

		/// <summary>
		/// Anything that is not a table is handed to MapRecord as a record.
		/// </summary>
		public ValueTask<IValue> Map(ICanBeEvaluated evaluator, IExpressionScope scope) => Trinket.IsTable() ?
			MapTable(Trinket.AsTable(), evaluator, scope) :
			MapRecord(Trinket.AsRecord(), evaluator, scope);

		/// <summary>
		/// Each selection's source and alias are copied into a TableColumnSelection for the full
		/// scan.
		/// </summary>
		public async ValueTask<IValue> Select(IReadOnlyList<Selection> selections, bool distinct, bool wildcard, IExpressionScope scope, ILiteralAdapter adapter) {
			if (!Trinket.IsTable())
					throw new SyntaxException("Selection is only possible on tables.");
			return Create(await FullTableScan.Select(Trinket.AsTable().Provider, scope, selections.Select(s => new TableColumnSelection(s.Source, s.Alias)).ToList(), distinct, wildcard, adapter));
		}
		
		private async Task<RecordVariable> GetTableMappingExpressionOutput(TableTrinket table, ICanBeEvaluated expression, IExpressionScope scope) {
			var s = new RuntimeToDesigntimeScope(scope);
			var localScope = new TableVariableRowScope(await table.ToVariable("_") as TableVariable, s);
			
			return ((await expression.Evaluate(localScope, WorkflowVariableLiteralAdapter.Instance)).AsVariable()!.Variable)
				.AsRecord();
		}

		/// <summary>
		/// Each row is evaluated in a scope over the live reader. Every result must be a
		/// TrinketValueObject holding something that converts to a record, otherwise the cast
		/// throws. Each result is copied into a dictionary before the next Read.
		/// </summary>
		private async ValueTask<IValue> MapTable(TableTrinket table, ICanBeEvaluated expression, IExpressionScope scope) {
			var output = new List<Dictionary<string, Trinket>>();
			using (var reader = await table.GetReader()) {
					var localScope = new TableTrinketReaderScope(table.FieldNames, reader, scope);
					while (await reader.Read()) {
						var result = await TrinketConvert.ConvertToRecordTrinketAsync(((TrinketValueObject)await expression.Evaluate(localScope, TrinketLiteralAdapter.Instance)).Trinket);
						output.Add(result.Keys.ToDictionary(f=>f,f=>result[f]));
					}
			}
			// With no rows there is no output to take columns from, so the expression is evaluated
			// once at design time against the table as variable "_" to learn the output field
			// names for an empty table.
			if (!output.Any()) {
					var s = new RuntimeToDesigntimeScope(scope);
					var localScope = new TableVariableRowScope(await table.ToVariable("_") as TableVariable, s);

					return TableTrinket.Empty(((await expression.Evaluate(localScope, WorkflowVariableLiteralAdapter.Instance))
						.AsVariable()!.Variable).AsRecord().Members.Keys)
					.ToIValue();
			}
			// The column set of the result is taken from the keys of the first output row.
			var mt = new MemoryTableTrinketDataProvider(output, output.First().Keys);
			return Create(new TableTrinket(mt));
		}

		private async ValueTask<IValue> MapRecord(RecordTrinket record, ICanBeEvaluated expression, IExpressionScope scope) {
			var localScope = new RecordTrinketScope(record, scope);
			return Create(await TrinketConvert.ConvertToRecordTrinketAsync(((TrinketValueObject)await expression.Evaluate(localScope, TrinketLiteralAdapter.Instance)).Trinket));
		}
  
  
		/// <summary>
		/// Only a simple left value tested against a tuple gives a boolean; every other pairing is
		/// undefined. The right operand is checked for undefined only when the left is simple. The
		/// first member comparing equal returns true, and an empty tuple gives false.
		/// </summary>
		public async ValueTask<IValue> In(IValue other) {
			Trinket lt = Trinket;
			
			if(lt is SimpleTrinket l) {
					if (ThrowIfUndefined(other) is TupleTrinket tt)
					{
						foreach (var r in await tt.GetMembers()) {
							if (l.CompareTo(r) == 0)
								return Create(true);
						}
						return Create(false);
					}
			}
			return new UndefinedValue();
		}

		public bool CanBeIterated => Trinket is TableTrinket || Trinket is StringTrinket || Trinket is TupleTrinket;
		/// <summary>
		/// Tables yield one record value per row, tuples yield their members, and strings yield one
		/// value per character.
		/// </summary>
		public async ValueTask<IEnumerable<IValue>> Iterate() {
			if (!CanBeIterated)
					throw new InvalidOperationException("This trinket type cannot be iterated.");
			
			switch (Trinket) {
					case TableTrinket table: {
						using (var rdr = await table.GetReader())
							return await rdr.ToRecordTrinkets(table.FieldNames).Select(Create).ToListAsync();
					}

					case TupleTrinket tuple: {
						return (await tuple.GetMembers()).Select(Create);
					}

					default:
					return ((StringTrinket)Trinket).Value.Select(Create);
			}
		}

		/// <summary>
		/// Plain values are not callable, so every call yields undefined.
		/// </summary>
		public ValueTask<IValue> Call(IEnumerable<IValue> arguments, IExpressionScope scope, ILiteralAdapter adapter) {
			
			return new ValueTask<IValue>(new UndefinedValue());
		}

		private void ThrowIfIAmNil() {
			if (Trinket.IsNilRecord())
					throw new Exception("Cannot perform this operation on a NIL record.");
		}

		private void ThrowIfWeAreNil(IValue other) {
			ThrowIfIAmNil();
			if (other is TrinketValueObject tvo && tvo.Trinket.IsNilRecord())
					throw new Exception("Cannot perform this operation on a NIL record.");
		}

		/// <summary>
		/// Any IValue that is neither undefined nor a TrinketValueObject fails the cast with
		/// InvalidCastException. A null value gets past the cast and then fails when Trinket is
		/// read.
		/// </summary>
		private Trinket ThrowIfUndefined(IValue value) {
			if (value is UndefinedValue)
					throw new Exception("Undefined value");
			return ((TrinketValueObject)value).Trinket;
		}

		/// <summary>
		/// A self-filtered provider that supports ordering is wrapped directly. Another filterable
		/// provider that supports ordering is first wrapped with NoFilter so it can be ordered.
		/// Everything else is sorted by a full scan.
		/// </summary>
		public async ValueTask<IValue> OrderBy(IEnumerable<IOrderByClause> clauses, ILiteralAdapter adapter) {
			
			if (!Trinket.IsTable())
					throw new Exception("Only tables can be ordered.");
			if (!clauses.Any())
					throw new Exception("No order by clauses");

			var tTrinket = Trinket.AsTable();

			if (tTrinket.Provider is SelfFilteredTableTrinketDataProvider sftttp && sftttp.SupportsOrdering) {
					return new TableTrinket(new OrderedTableTrinketDataProvider(sftttp, clauses)).ToIValue();
			} else if (tTrinket.Provider is IFilterableTableTrinketDataProvider fttp && fttp.SupportsOrdering) {
					return new TableTrinket(new OrderedTableTrinketDataProvider(
						SelfFilteredTableTrinketDataProvider.NoFilter(fttp), clauses)).ToIValue();
			}
			return (await FullTableScan.Order(tTrinket.Provider, clauses)).ToIValue();
		}

		public async ValueTask<IValue> GroupBy(IEnumerable<GroupByKey> clauses, IExpressionScope scope, ILiteralAdapter adapter) {
			if (!Trinket.IsTable())
					throw new Exception("Only tables can be grouped.");
			if (!clauses.Any())
					throw new Exception("No group by clauses");

			return (await FullTableScan.GroupBy(Trinket.AsTable().Provider, scope, clauses)).ToIValue();
		}

		/// <summary>
		/// Both sides must be tables and at least one ON clause must exist. The aliases are passed
		/// on so the scan can name each side's columns.
		/// </summary>
		public async ValueTask<IValue> Join(string alias, IValue other, string otherAlias, IEnumerable<JoinOnClause> clauses, IExpressionScope scope, ILiteralAdapter adapter) {
			if (!Trinket.IsTable())
					throw new Exception("Only tables can be joined on");
			if (!(other.IsTrinket() && other.AsTrinket()!.Trinket.IsTable()))
					throw new Exception("Only tables can be joined on");
			if (!clauses.Any())
					throw new Exception("No join on clauses");

			var left = Trinket.AsTable();
			var right = other.AsTrinket()!.Trinket.AsTable();

			return (await FullTableScan.Join(left.Provider, alias, right.Provider, otherAlias, scope, clauses)).ToIValue();
		}

		public async ValueTask<IValue> Update(IEnumerable<IRecordReassignment> reassignments, IExpressionScope scope, ILiteralAdapter adapter) {
			if (Trinket.IsTable())
					return await UpdateTable(reassignments, scope, adapter);

				if (Trinket.IsRecord())
					return Create(await UpdateRecord(Trinket.AsRecord(), reassignments, scope, adapter));

			throw new Exception("Only tables and records can be updated.");
		}

		/// <summary>
		/// The output columns are the original fields followed by any new field named in a
		/// reassignment, with duplicates removed by Union. All rows are updated and collected
		/// before the reader is disposed, then copied into a memory provider.
		/// </summary>
		private async Task<TrinketValueObject> UpdateTable(IEnumerable<IRecordReassignment> reassignments, IExpressionScope scope, ILiteralAdapter adapter) {

			var table = Trinket.AsTable();
			var fields = table.FieldNames.Union(reassignments.SelectMany(r => r.UpdatedFields).Distinct());

			using (var reader = await table.GetReader()) {
				var records = await reader.ToRecordTrinkets(table.FieldNames.ToList())
					.SelectAwait(async r => await UpdateRecord(r, reassignments, scope, adapter))
					.ToListAsync();

				using (var updatedReader = new RecordTrinketEnumerableReader(records, fields)) { 
					return Create(new TableTrinket(await MemoryTableTrinketDataProvider.FromReader(updatedReader, fields)));
				}
			}
		}

		/// <summary>
		/// Every where clause and delta is evaluated against the original record, not against
		/// earlier deltas. Delta values are added first, and untouched original fields afterwards.
		/// For example, a record with a=1 and b=2, updated with the delta b=5, becomes b=5 then
		/// a=1.
		/// </summary>
		private async Task<RecordTrinket> UpdateRecord(RecordTrinket record, IEnumerable<IRecordReassignment> reassignments, IExpressionScope scope, ILiteralAdapter adapter) {

			var builder = new RecordTrinketBuilder();
			var localScope = new RecordTrinketScope(record, scope);

			foreach (var ass in reassignments) {
					if (ass.WhereExpressionOrNull == null || (await ass.WhereExpressionOrNull.Evaluate(localScope, adapter)).IsTruthy) {
						// The delta expression must yield a record; Cast fails otherwise, and an
						// undefined delta throws first.
						var delta = ThrowIfUndefined(await ass.DeltaExpression.Evaluate(localScope, adapter)).Cast<RecordTrinket>();
						foreach (var k in delta.Keys) {
							builder.Add(k, delta[k]);
						}
					}
			}
			
			foreach (var k in record.Keys) {
					if (!builder.ContainsKey(k))
						builder.Add(k, record[k]);
			}
			return builder.ToTrinket();
		}

		public bool CanCreateScope => Trinket.IsRecord() || Trinket.IsTable();

		/// <summary>
		/// Only records get a scope. A nil record raises a SyntaxException for the script, and any
		/// other value, tables included, reaches the final exception.
		/// </summary>
		public IExpressionScope CreateScope(IExpressionScope parent) {
			if (Trinket.IsRecord())
					return new RecordTrinketScope(Trinket.AsRecord(), parent);
			if (Trinket.IsNilRecord())
					throw new SyntaxException("The scope is nil.");
			throw new ProgrammerSanityException("Only record trinkets can have scopes");
		}
	}
}
