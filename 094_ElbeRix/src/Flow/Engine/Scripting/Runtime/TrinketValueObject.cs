/*
 * Wraps a single trinket so the script runtime can apply operators, comparisons, member access and
 * table operations to it. Binary operators unwrap the right operand through ThrowIfUndefined,
 * which throws when it is UndefinedValue. They then try type conversions in a fixed order and
 * either return a new TrinketValueObject or return UndefinedValue when no case fits. Comparisons
 * turn exceptions from CompareTo into UndefinedValue, or into false or true for equality and
 * inequality. Filter, OrderBy, Map, Update, Concat and the unary star build new TableTrinkets over
 * data providers and leave the wrapped trinket as it was.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting.Compilation;
using ElbeRix.Flow.Engine.Scripting.Designtime;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Engine.Scripting.Runtime.Util;

namespace ElbeRix.Flow.Engine.Scripting.Runtime
{
    /// <summary>
    /// Represents a Scan value whose underlying value is a Trinket.
    /// This is distinct from the WorkflowVariableValueObject and the 
    /// designtime.DesigntimeValueObject.
    /// </summary>
    public class TrinketValueObject : IValue
    {
        public TrinketValueObject(Trinket trinket)
        {
            this.Trinket = trinket;
        }

        /// <summary>
        /// Set only by the constructor; every operation below returns a new wrapper rather than
        /// changing this one.
        /// </summary>
        public Trinket Trinket { get; private set; }

        /// <summary>
        /// These conversions let a typed trinket be passed or returned wherever a
        /// TrinketValueObject is expected; each one just wraps the trinket through the constructor.
        /// </summary>
        public static implicit operator TrinketValueObject(StringTrinket t)
        {
            return new TrinketValueObject(t);
        }

        public static implicit operator TrinketValueObject(NumericTrinket t)
        {
            return new TrinketValueObject(t);
        }

        public static implicit operator TrinketValueObject(DateTimeTrinket t)
        {
            return new TrinketValueObject(t);
        }

        public static implicit operator TrinketValueObject(BooleanTrinket t)
        {
            return new TrinketValueObject(t);
        }

        public static implicit operator TrinketValueObject(RecordTrinket t)
        {
            return new TrinketValueObject(t);
        }

        public static implicit operator TrinketValueObject(TableTrinket t)
        {
            return new TrinketValueObject(t);
        }

        public static implicit operator TrinketValueObject(BinaryStreamTrinket t)
        {
            return new TrinketValueObject(t);
        }
        
        /// <summary>
        /// An optional alias, for access at a later time in a running script.
        /// </summary>
        public string Alias { get; set; }

        public IValue Plus(IValue other)
        {
            // Throws when the right operand is UndefinedValue, so an earlier runtime error stops
            // the expression. Any other IValue that is not a TrinketValueObject fails the cast
            // inside the helper.
            Trinket right = this.ThrowIfUndefined(other);

            // The numeric case is tested first, so a pair that converts to numbers on both sides
            // is always added as decimals and never reaches the date case.
            if (Trinket.CanConvert<NumericTrinket>() && right.CanConvert<NumericTrinket>())
                return new TrinketValueObject(new NumericTrinket(this.Trinket.ThrowIfNaN().DecimalValue + right.ThrowIfNaN().DecimalValue));
            else if (Trinket.CanConvert<DateTimeTrinket>() && right.CanConvert<NumericTrinket>())
            {
                // Date plus number adds that many days, fractions included: adding 1.5 moves the
                // date forward by 36 hours.
                var dt = Trinket.Convert<DateTimeTrinket>().Value;
                return new TrinketValueObject(new DateTimeTrinket(dt.AddDays((double)right.Convert<NumericTrinket>().Value.Value)));
            }
            else
                return new UndefinedValue(); // Runtime error
        }

        public IValue Concat(IValue other)
        {
            Trinket right = this.ThrowIfUndefined(other);

            if ((this.Trinket is TableTrinket || this.Trinket is RecordTrinket) &&
                (right is TableTrinket || right is RecordTrinket))
            {
                // The field list always comes from the left operand, so a record on the right is
                // shaped to the left side's fields.
                var fields =
                    this.Trinket is RecordTrinket ? (this.Trinket as RecordTrinket).Keys : (this.Trinket as TableTrinket).FieldNames;

                TableTrinket leftTable = null, rightTable = null;

                // A record becomes a one-row table so that both sides can be handed to the
                // concatenating provider as tables.
                if (this.Trinket.IsTable())
                    leftTable = this.Trinket.AsTable();
                else
                    leftTable = this.Trinket.AsRecord().ToTableTrinket(fields);

                if (right.IsTable())
                    rightTable = right.AsTable();
                else
                    rightTable = right.AsRecord().ToTableTrinket(fields);

                // The result reads the left provider's rows and then the right provider's rows,
                // with no rows copied here.
                var newTable = new TableTrinket(new ConcatenatedTableTrinketDataProvider(leftTable.Provider, rightTable.Provider));
                return new TrinketValueObject(newTable);
            }
            else if (Trinket.CanConvert<StringTrinket>() && right.CanConvert<StringTrinket>())
            {
                return new TrinketValueObject(new StringTrinket(Trinket.Convert<StringTrinket>().Value + right.Convert<StringTrinket>().Value));
            }

            return new UndefinedValue();
        }

        public IValue Minus(IValue other)
        {
            Trinket right = this.ThrowIfUndefined(other);

            if (Trinket.CanConvert<NumericTrinket>() && right.CanConvert<NumericTrinket>())
                return new TrinketValueObject(new NumericTrinket(this.Trinket.ThrowIfNaN().DecimalValue - right.ThrowIfNaN().DecimalValue));
            else if (Trinket.CanConvert<DateTimeTrinket>() && right.CanConvert<DateTimeTrinket>())
            {
                // Date minus date returns a whole number of days.
                var dt = Trinket.Convert<DateTimeTrinket>().Value;
                var dtOther = right.Convert<DateTimeTrinket>().Value;
                // The difference is floored, not truncated: 36 hours apart gives 1.5 and then 1,
                // and the reversed order gives -1.5 and then -2.
                return new TrinketValueObject(new NumericTrinket(Math.Floor((decimal)(dt - dtOther).TotalDays)));
            }
            else if (Trinket.CanConvert<DateTimeTrinket>() && right.CanConvert<NumericTrinket>())
            {
                // Date minus number moves back by that many days, the mirror of the date case in
                // Plus.
                var dt = Trinket.Convert<DateTimeTrinket>().Value;
                var daysOffset = right.Convert<NumericTrinket>().Value;
                return new TrinketValueObject(new DateTimeTrinket(dt.AddDays(-1 * (double)daysOffset.Value)));
            }
            else
                return new UndefinedValue(); // Runtime error
        }

        public IValue Times(IValue other)
        {
            Trinket right = this.ThrowIfUndefined(other);

            if (Trinket.CanConvert<NumericTrinket>() && right.CanConvert<NumericTrinket>())
                return new TrinketValueObject(new NumericTrinket(this.Trinket.ThrowIfNaN().DecimalValue * right.ThrowIfNaN().DecimalValue));
            else
                return new UndefinedValue(); // Runtime error
        }

        public IValue Mod(IValue other)
        {
            // A decimal remainder takes the sign of the left operand, so -7 mod 3 gives -1. A zero
            // right side makes the decimal operator throw DivideByZeroException instead of
            // returning UndefinedValue.
            Trinket right = this.ThrowIfUndefined(other);

            if (Trinket.CanConvert<NumericTrinket>() && right.CanConvert<NumericTrinket>())
                return new TrinketValueObject(new NumericTrinket(this.Trinket.ThrowIfNaN().DecimalValue % right.ThrowIfNaN().DecimalValue));
            else
                return new UndefinedValue(); // Runtime error
        }

        public IValue Through(IValue other)
        {
            Trinket right = this.ThrowIfUndefined(other);

            // Division is done in decimal, so 7 / 2 gives 3.5. Dividing by zero throws
            // DivideByZeroException from the decimal operator.
            if (Trinket.CanConvert<NumericTrinket>() && right.CanConvert<NumericTrinket>())
                return new TrinketValueObject(new NumericTrinket(this.Trinket.ThrowIfNaN().DecimalValue / right.ThrowIfNaN().DecimalValue));
            else
                return new UndefinedValue(); // Runtime error
        }

        /// <summary>
        /// There is no right operand, so no undefined check is made; anything that is not numeric
        /// yields UndefinedValue.
        /// </summary>
        public IValue UnaryMinus()
        {
            if (Trinket.CanConvert<NumericTrinket>())
                return new TrinketValueObject(new NumericTrinket(this.Trinket.ThrowIfNaN().DecimalValue * -1));
            else
                return new UndefinedValue(); // Runtime error
        }

        public IValue UnaryTimes()
        {
            // A NIL record throws here instead of being treated as a record with no rows.
            this.ThrowIfIAmNil();

            if (this.Trinket is RecordTrinket)
            {
                var thisRecord = (this.Trinket as RecordTrinket);
                // Turns the record into a one-row table whose fields are the record's own keys.
                return new TrinketValueObject(new TableTrinket(MemoryTableTrinketDataProvider.FromReader(new RecordTrinketEnumerableReader(thisRecord.Yield(), thisRecord.Keys), thisRecord.Keys)));
            }
            else
                return new UndefinedValue(); // Runtime error
        }

        public IValue GreaterThan(IValue other)
        {
            var right = this.ThrowIfUndefined(other);

            // CompareTo throws when the two trinkets cannot be compared, and the catch turns any
            // such exception into UndefinedValue.
            try
            {
                return new TrinketValueObject(BooleanTrinket.Get((this.Trinket.CompareTo(right)) > 0));
            }
            catch
            {
                return new UndefinedValue(); // Runtime error
            }
        }

        public IValue GreaterThanOrEquals(IValue other)
        {
            var right = this.ThrowIfUndefined(other);

            try
            {
                return new TrinketValueObject(BooleanTrinket.Get(this.Trinket.CompareTo(right) >= 0));
            }
            catch
            {
                return new UndefinedValue(); // Runtime error
            }
        }

        public IValue LessThan(IValue other)
        {
            var right = this.ThrowIfUndefined(other);

            try
            {
                return new TrinketValueObject(BooleanTrinket.Get(this.Trinket.CompareTo(right) < 0));
            }
            catch
            {
                return new UndefinedValue(); // Runtime error
            }
        }

        public IValue LessThanOrEquals(IValue other)
        {
            var right = this.ThrowIfUndefined(other);

            try
            {
                return new TrinketValueObject(BooleanTrinket.Get(this.Trinket.CompareTo(right) <= 0));
            }
            catch
            {
                return new UndefinedValue(); // Runtime error
            }
        }

        public IValue Equals(IValue other)
        {
            // Comparing with NIL needs no right trinket and answers whether this value is a NIL
            // record.
            if (other is NilComparisonValue)
                return IsNil;

            var right = this.ThrowIfUndefined(other);

            try
            {
                return new TrinketValueObject(BooleanTrinket.Get(Trinket.CompareTo(right) == 0));
            }
            catch
            {
                // Unlike the ordering comparisons, values that cannot be compared are simply not
                // equal, so the result is false rather than UndefinedValue.
                return new TrinketValueObject(BooleanTrinket.Get(false));
            }
        }

        public IValue Like(IValue other)
        {
            var right = ThrowIfUndefined(other);

            // Both sides are converted to strings first, and the right side is used as the
            // pattern. Nothing here catches a failed conversion.
            var thing = Trinket.Convert<StringTrinket>().Value;
            var pattern = right.Convert<StringTrinket>().Value;
            var doesMatch = StringSqlLike.SqlLike(thing, pattern);
            return new TrinketValueObject(BooleanTrinket.Get(doesMatch));
        }

        public IValue NotEquals(IValue other)
        {
            if (other is NilComparisonValue) // NIL
                return IsNil.IsTruthy ? TrinketLiteralAdapter.falseValue : TrinketLiteralAdapter.trueValue;

            var right = this.ThrowIfUndefined(other);

            try
            {
                return new TrinketValueObject(BooleanTrinket.Get(Trinket.CompareTo(right) != 0));
            }
            catch
            {
                // Values that cannot be compared count as different, which mirrors the false
                // returned by Equals.
                return new TrinketValueObject(BooleanTrinket.Get(true));
            }
        }

        public IValue And(IValue other)
        {
            // Both operands arrive already evaluated, so this method cannot short-circuit; it only
            // combines two booleans.
            var right = this.ThrowIfUndefined(other);

            if (Trinket.CanConvert<BooleanTrinket>() && right.CanConvert<BooleanTrinket>())
                return new TrinketValueObject(BooleanTrinket.Get(Trinket.Convert<BooleanTrinket>().Value && right.Convert<BooleanTrinket>().Value));
            else
                return new UndefinedValue(); // Runtime error
        }

        public IValue Or(IValue other)
        {
            var right = this.ThrowIfUndefined(other);

            if (Trinket.CanConvert<BooleanTrinket>() && right.CanConvert<BooleanTrinket>())
                return new TrinketValueObject(BooleanTrinket.Get(Trinket.Convert<BooleanTrinket>().Value || right.Convert<BooleanTrinket>().Value));
            else
                return new UndefinedValue(); // Runtime error
        }

        public IValue Not()
        {
            // Only values that convert to a boolean can be negated; anything else yields
            // UndefinedValue.
            if (Trinket.CanConvert<BooleanTrinket>())
                return new TrinketValueObject(BooleanTrinket.Get(!Trinket.Convert<BooleanTrinket>().Value));
            else
                return new UndefinedValue(); // Runtime error
        }

        public IValue Dot(string symbol)
        {
            this.ThrowIfIAmNil();

            // Dot notation on a record never fails if we've found the symbol.
            // But it could fail if, for instance, one has a variable named "sum" and you
            // use the UFCS syntax: field.sum(). Doing so, will fail in the UfcsableFunctions test
            // and subsequent lookup in the Functions object, if not for the test in the order below.
            // If you need to have a field with the name of a UFCS function, you'll have to 
            // un-UFCS this particular invocation.
            if (this.Trinket is RecordTrinket)
            {
                var r = this.Trinket as RecordTrinket;

                // A missing key falls through to UndefinedValue, and records never consult the
                // UFCS function lists.
                if (r.ContainsKey(symbol))
                    return new TrinketValueObject(r[symbol]);
            }
            else if (this.Trinket is TableTrinket)
            {
                var t = this.Trinket as TableTrinket;

                // Check for fields first
                if (t.FieldNames.Contains(symbol))
                {
                    // Collects the named column into a tuple with one member per row, in the order
                    // the reader returns the rows.
                    var tuple = new TupleTrinket();

                    using (var reader = t.GetReader())
                        while (reader.Read())
                            tuple.Members.Add(reader[symbol]);

                    return new TrinketValueObject(tuple);
                }

                // Check for functions second
                if (Functions.UfcsableFunctionsForTables.Any(f => f.Equals(symbol, StringComparison.OrdinalIgnoreCase)))
                {
                    // The symbol is matched case-insensitively, and the function is bound with
                    // this table as its first argument.
                    return new UfcsedFunctionValue(Functions.GetStandardFunctionValue(symbol), this);
                }

                // This is reached only when the symbol is neither a field nor a table function. An
                // empty table then gives an empty tuple, while a table with rows gives
                // UndefinedValue.
                if (t.Provider.GetCardinality() == 0)
                {
                    return new TrinketValueObject(new TupleTrinket());
                }
            }
            else if (this.Trinket is SimpleTrinket)
            {
                // Simple values have no fields, so dot access on them resolves only to UFCS
                // functions for simple values.
                if (Functions.UfcsableFunctionsForSimpleValues.Any(f => f.Equals(symbol, StringComparison.OrdinalIgnoreCase)))
                    return new UfcsedFunctionValue(Functions.GetStandardFunctionValue(symbol), this);
            }

            return new UndefinedValue();
        }

        public bool IsTruthy
        {
            get
            {
                // Only a value that converts to boolean true counts as true; numbers, strings,
                // tables and records are all false.
                return Trinket.CanConvert<BooleanTrinket>() && Trinket.Convert<BooleanTrinket>().Value;
            }
        }

        public IValue IsNil
        {
            get
            {
                // Returns one of the shared boolean literals rather than a new wrapper.
                return Trinket is NilRecordTrinket ? TrinketLiteralAdapter.trueValue : TrinketLiteralAdapter.falseValue;
            }
        }

        public IValue Filter(ICanBeEvaluated evaluator, string aliasOrNull, IExpressionScope expressionScope, bool exclude)
        {
            // Filtering only applies to tables
            if (Trinket is TableTrinket)
            {
                var table = Trinket as TableTrinket;
                // The scope is frozen once and handed to whichever provider evaluates the
                // condition.
                var frozenScope = evaluator.FreezeScope(expressionScope);

                // A provider that can filter itself is wrapped so it applies the condition. Any
                // other provider is scanned row by row, and only that path uses the alias. The
                // exclude flag is passed to both.
                if (table.Provider is IFilterableTableTrinketDataProvider)
                    return new TableTrinket(new SelfFilteredTableTrinketDataProvider(table.Provider as IFilterableTableTrinketDataProvider, evaluator, frozenScope, exclude)).ToIValue();
                else
                    return FullTableScan.Filter(table.Provider, frozenScope, evaluator, aliasOrNull, exclude).ToIValue();
            }
            else
                return new UndefinedValue();
        }

        public IValue Map(ICanBeEvaluated evaluator, IExpressionScope scope)
        {
            // Anything that is not a table is treated as a record.
            if (Trinket.IsTable())
                return MapTable(Trinket.AsTable(), evaluator, scope);
            else
                return MapRecord(Trinket.AsRecord(), evaluator, scope);
        }

        private IValue MapTable(TableTrinket rs, ICanBeEvaluated expression, IExpressionScope scope)
        {
            // Each mapped row is stored as a dictionary, so the whole result is held in memory.
            List<Dictionary<string, Trinket>> theRows = new List<Dictionary<string, Trinket>>();

            using (var reader = rs.GetReader())
            {
                // The row scope reads field values from the reader's current row, so it must be
                // built before the loop and used only while the reader is open.
                var literalEvaluatedScope = new TableTrinketReaderScope(rs.FieldNames, reader, scope);

                while (reader.Read())
                {
                    // The expression must evaluate to a TrinketValueObject that converts to a
                    // record; any other result makes the cast or the conversion fail.
                    var result = ((TrinketValueObject)expression.Evaluate(literalEvaluatedScope, new TrinketLiteralAdapter()))
                            .Trinket.Convert<RecordTrinket>();
                        theRows.Add(result.Keys.ToDictionary(f => f, f => result[f]));
                }
            }

            // With no rows, the output fields cannot be taken from a mapped row, so the expression
            // is evaluated at design time to find them.
            if (!theRows.Any())
            {
                // Do a static runtime pass on the design time pass
                var designtimeScope = new RuntimeToDesigntimeScope(scope);
                // The table is exposed to the design-time pass as a variable named "_" so the
                // expression can be typed against one of its rows.
                var designtimeLiteralEvaluatedScope = new TableVariableRowScope(rs.ToVariable("_") as TableVariable, designtimeScope);
                var result = expression.Evaluate(designtimeLiteralEvaluatedScope, new WorkflowVariableLiteralAdapter())
                        .AsVariable()
                        .Variable.AsRecord();
                return TableTrinket.Empty(result.Members.Keys).ToIValue();
            }
            else
                return new TrinketValueObject(new TableTrinket(new MemoryTableTrinketDataProvider(theRows, theRows.First().Keys)));
        }

        private IValue MapRecord(RecordTrinket record, ICanBeEvaluated expression, IExpressionScope scope)
        {
            // The record's fields are visible to the expression, and other names resolve through
            // the parent scope.
            var recordScope = new RecordTrinketScope(record, scope);
            var result = (TrinketValueObject)expression.Evaluate(recordScope, new TrinketLiteralAdapter());

            var newRecord = result.Trinket.Convert<RecordTrinket>();
            return new TrinketValueObject(newRecord);
        }

        public IValue In(IValue other)
        {
            // Only a simple value on the left can be tested; the right side is checked for being
            // undefined only in that case.
            if (Trinket is SimpleTrinket)
            {
                var t = (Trinket as SimpleTrinket);
                var right = this.ThrowIfUndefined(other);

                if (right is TupleTrinket)
                {
                    // Returns true at the first member that compares equal: 2 in (1, 2, 3) stops
                    // at the second member.
                    foreach (var x in (right as TupleTrinket).Members)
                        if (t.CompareTo(x) == 0)
                            return new TrinketValueObject(BooleanTrinket.Get(true));

                    return new TrinketValueObject(BooleanTrinket.Get(false));
                }
            }

            return new UndefinedValue(); // Runtime error
        }

        public bool CanBeIterated
        {
            get
            {
                // Tables give one record per row, tuples give their members, and strings give
                // their characters.
                return this.Trinket is TableTrinket || this.Trinket is StringTrinket || this.Trinket is TupleTrinket;
            }
        }

        public IEnumerable<IValue> Iterate()
        {
            // Because this is an iterator method, this check and the reader below run only once
            // enumeration starts, not when Iterate is called.
            if (!CanBeIterated)
                throw new InvalidOperationException("This trinket type cannot be iterated.");

            if (this.Trinket is TableTrinket)
            {
                var table = this.Trinket as TableTrinket;
                // The reader is disposed when enumeration finishes or the enumerator is disposed
                // early.
                using (var reader = table.GetReader())
                    while (reader.Read())
                        yield return new TrinketValueObject(reader.ToRecordTrinket(table.FieldNames));
            }
            else if (this.Trinket is TupleTrinket)
            {
                var tuple = this.Trinket as TupleTrinket;
                foreach (var x in tuple.Members)
                    yield return new TrinketValueObject(x);
            }
            else
            {
                var s = (this.Trinket as StringTrinket).Value;
                // Each character becomes a one-character string value.
                foreach (var c in s)
                    yield return new TrinketValueObject(new StringTrinket(c.ToString()));
            }
        }

        public IValue Call(IEnumerable<IValue> arguments, IExpressionScope scope, ILiteralAdapter adapter)
        {
            // Values of this type cannot be called, so every call yields UndefinedValue.
            return new UndefinedValue();
        }
        #region Helpers
        /// <summary>
        /// Throws for a NIL record, so operations that need real fields fail with a clear message.
        /// </summary>
        private void ThrowIfIAmNil()
        {
            if (this.Trinket.IsNilRecord())
                throw new Exception("Cannot perform this operation on a NIL record."); // Runtime error
        }

        /// <summary>
        /// Checks this value first and then the other operand, but only when the other operand is a
        /// TrinketValueObject.
        /// </summary>
        private void ThrowIfWeAreNil(IValue other)
        {
            this.ThrowIfIAmNil();

            if (other is TrinketValueObject && (other as TrinketValueObject).Trinket.IsNilRecord())
                throw new Exception("Cannot perform this operation on a NIL record."); // Runtime error
        }

        private Trinket ThrowIfUndefined(IValue value)
        {
            if (value is UndefinedValue)
                throw new Exception("Undefined value"); // Runtime error

            // After the undefined check, any other IValue type fails this cast with an
            // InvalidCastException.
            var tv = (TrinketValueObject)value;
            return tv.Trinket;
        }
        #endregion

        public IValue OrderBy(IEnumerable<IOrderByClause> clauses, ILiteralAdapter adapter)
        {
            // Both checks throw rather than returning UndefinedValue, so an unordered or non-table
            // input stops the script.
            if (!Trinket.IsTable())
                throw new Exception("Only tables can be ordered.");
            if (!clauses.Any())
                throw new Exception("No order by clauses");

            var table = Trinket.AsTable();
            // A provider that is already filtered and supports ordering is ordered over its
            // filter. A filterable provider is given an empty filter first. Any other provider is
            // sorted by a full scan.
            if (table.Provider is SelfFilteredTableTrinketDataProvider && (table.Provider as SelfFilteredTableTrinketDataProvider).SupportsOrdering)
                return new TableTrinket(new OrderedTableTrinketDataProvider(table.Provider as SelfFilteredTableTrinketDataProvider, clauses)).ToIValue();
            else if (table.Provider is IFilterableTableTrinketDataProvider && (table.Provider as IFilterableTableTrinketDataProvider).SupportsOrdering)
                return new TableTrinket(new OrderedTableTrinketDataProvider(SelfFilteredTableTrinketDataProvider.NoFilter(table.Provider as IFilterableTableTrinketDataProvider), clauses)).ToIValue();
            else
                return FullTableScan.Order(table.Provider, clauses).ToIValue();
        }

        public IValue Update(IEnumerable<IRecordReassignment> reassignments, IExpressionScope scope, ILiteralAdapter adapter)
        {
            if (Trinket.IsTable())
                return UpdateTable(reassignments, scope, adapter);
            else if (Trinket.IsRecord())
                return new TrinketValueObject(UpdateRecord(Trinket.AsRecord(), reassignments, scope, adapter));
            else
                throw new Exception(@"Only tables and records can be updated.");
        }

        private TrinketValueObject UpdateTable(IEnumerable<IRecordReassignment> reassignments, IExpressionScope scope, ILiteralAdapter adapter)
        {
            var table = this.Trinket.AsTable();
            // The output keeps the table's fields first and adds new reassigned fields after them:
            // fields a, b with a reassignment setting c give a, b, c.
            var outFields = table.FieldNames.Union(reassignments.SelectMany(r => r.UpdatedFields).Distinct());

            // The rows are updated lazily as the reader is consumed, and the new table is built
            // from memReader while both readers are still open.
            using (var reader = table.GetReader())
            using (var memReader = new RecordTrinketEnumerableReader(
                reader.ToRecordTrinkets(table.FieldNames)
                       .Select(r => this.UpdateRecord(r, reassignments, scope, adapter)),
                    outFields))
                return new TrinketValueObject(new TableTrinket(MemoryTableTrinketDataProvider.FromReader(memReader, outFields)));
        }

        private RecordTrinket UpdateRecord(RecordTrinket record, IEnumerable<IRecordReassignment> reassignments, IExpressionScope scope, ILiteralAdapter adapter)
        {
            var ret = new RecordTrinketBuilder();
            // The scope stays bound to the original record, so every where clause and delta sees
            // the original values, not those set by earlier reassignments.
            var s = new RecordTrinketScope(record, scope);

            foreach (var ran in reassignments)
                if (ran.WhereExpressionOrNull == null || ran.WhereExpressionOrNull.Evaluate(s, adapter).IsTruthy)
                {
                    // The delta must evaluate to a defined value that casts to a record; its
                    // fields are added before any original field.
                    var newRecord = ThrowIfUndefined(ran.DeltaExpression.Evaluate(s, adapter)).Cast<RecordTrinket>();
                    foreach (var f in newRecord.Keys)
                        ret.Add(f, newRecord[f]);
                }

            // Original fields that no delta set are copied unchanged: record a=1, b=2 with delta
            // b=5, c=3 gives b=5 and c=3 from the delta, then a=1.
            foreach (var f in record.Keys)
                if (!ret.ContainsKey(f))
                    ret.Add(f, record[f]);

            return ret.ToTrinket();
        }

        public bool CanCreateScope
        {
            // True for both tables and records.
            get { return this.Trinket.IsRecord() || this.Trinket.IsTable(); }
        }

        public IExpressionScope CreateScope(IExpressionScope parent)
        {
            // Only records give a scope. A NIL record throws a syntax error, and every other kind,
            // tables included, throws a ProgrammerSanityException.
            if (this.Trinket.IsRecord())
                return new RecordTrinketScope(this.Trinket.AsRecord(), parent);
            else if (Trinket.IsNilRecord())
                throw new SyntaxException("The scope is nil.");
            else
                throw new ProgrammerSanityException("Only record trinkets can have scopes");
        }
    }
}
