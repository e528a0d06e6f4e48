/*
 * Implements script operators over a wrapped Trinket: arithmetic, concatenation, comparison,
 * boolean logic, member access, membership and iteration. Most binary operations first unwrap the
 * right operand with ThrowIfUndefined, so an undefined operand throws, while a type pairing the
 * operation does not handle returns a new UndefinedValue instead. What counts as numeric, string
 * or boolean is decided by TrinketConvert.CanConvert, not by the trinket's own class. Ordering
 * comparisons delegate to Trinket.CompareTo and turn any exception into undefined; equality turns
 * it into false or true instead.
 */
using ElbeRix.Connector.Contracts;
using ElbeRix.Connector.Data;
using ElbeRix.Workflow.Scripting.Compilation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Workflow.Scripting.Runtime
{
    internal class TrinketValueObject : IValue
    {
        public TrinketValueObject(Trinket trinket)
        {
            Trinket = trinket;
        }

        /// <summary>
        /// Assigned only in the constructor; every operation reads it and returns a new object
        /// rather than changing it.
        /// </summary>
        public Trinket Trinket
        {
            get;
            private set;
        }

        public string Alias
        {
            get;
            set;
        }

        public IValue Plus(IValue other)
        {
            // Number plus number adds; date plus number adds that many days, fractions included,
            // so a date at noon plus 1.5 lands at midnight two days later. Only a date on the left
            // is handled: 3 plus a date falls through to undefined.
            var o = ThrowIfUndefined(other);

            if (TrinketConvert.CanConvert<NumericTrinket>(Trinket) && TrinketConvert.CanConvert<NumericTrinket>(o))
            {
                return new TrinketValueObject(new NumericTrinket(TrinketConvert.Convert<NumericTrinket>(Trinket).Value + TrinketConvert.Convert<NumericTrinket>(o).Value));
            }
            else if (TrinketConvert.CanConvert<DateTimeTrinket>(Trinket) && TrinketConvert.CanConvert<NumericTrinket>(o))
            {
                var date = TrinketConvert.Convert<DateTimeTrinket>(Trinket).Value;
                // Cast to double because DateTime.AddDays takes a double.
                var delta = (double)TrinketConvert.Convert<NumericTrinket>(o).Value;
                return new TrinketValueObject(new DateTimeTrinket(date.AddDays(delta)));
            }
            else
                return new UndefinedValue();
        }

        public IValue Concat(IValue other)
        {
            {
                var o = ThrowIfUndefined(other);

                // Records and record sets are concatenated as tables; this branch is tested before
                // string conversion, so it wins whenever both sides are record-like.
                if ((Trinket is RecordSetTrinket || Trinket is RecordTrinket) && (o is RecordSetTrinket || o is RecordTrinket))
                {
                    var newDictionaries = new List<Dictionary<string, Trinket>>();
                    // The left operand fixes the result's columns: its record keys or its
                    // record-set field names.
                    var fields = Trinket is RecordTrinket ? (Trinket as RecordTrinket).Keys : (Trinket as RecordSetTrinket).Contract.FieldNames;
                    if (Trinket is RecordSetTrinket)
                    {
                        using (var reader = (Trinket as RecordSetTrinket).GetReader())
                        {
                            while (reader.Read())
                                newDictionaries.Add(fields.Select((f, i) => new { Field = f, Index = i }).ToDictionary(x => x.Field, x => reader.Trinkets.ElementAt(x.Index)));
                        }
                    }
                    else
                    {
                        // A single record on the left contributes itself as the first row.
                        newDictionaries.Add((Trinket as RecordTrinket).Dictionary);
                    }

                    if (o is RecordTrinket)
                    {
                        var record = o as RecordTrinket;
                        // Right-hand keys outside the left columns are dropped, and missing
                        // columns are not filled: left columns {a, b} with a right record {b, c}
                        // add the row {b}.
                        newDictionaries.Add(record.Keys.Where(k => fields.Contains(k)).ToDictionary(k => k, k => record[k]));
                    }
                    else
                    {
                        var recordSet = o as RecordSetTrinket;
                        using (var reader = recordSet.GetReader())
                        {
                            while (reader.Read())
                                newDictionaries.Add(recordSet.Contract.FieldNames.Select((f, i) => new { Field = f, Index = i }).Where(x => fields.Contains(x.Field)).ToDictionary(x => x.Field, x => reader.Trinkets.ElementAt(x.Index)));
                        }
                    }

                    // The result is always a record set, even when both sides are single records:
                    // concatenating two records gives a two-row table.
                    return new TrinketValueObject(new RecordSetTrinket(new RecordSetContract(fields), new RecordSetTrinket.SerializableRecordSetTrinketProvider(newDictionaries, fields)));
                }
                else if (TrinketConvert.CanConvert<StringTrinket>(Trinket) && TrinketConvert.CanConvert<StringTrinket>(o))
                {
                    return new TrinketValueObject(new StringTrinket(TrinketConvert.Convert<StringTrinket>(Trinket).Value + TrinketConvert.Convert<StringTrinket>(o).Value));
                }
                else
                    return new UndefinedValue();
            }
        }

        public IValue Minus(IValue other)
        {
            var o = ThrowIfUndefined(other);
            if (TrinketConvert.CanConvert<NumericTrinket>(Trinket) && TrinketConvert.CanConvert<NumericTrinket>(o))
            {
                return new TrinketValueObject(new NumericTrinket(TrinketConvert.Convert<NumericTrinket>(Trinket).Value - TrinketConvert.Convert<NumericTrinket>(o).Value));
            }
            else if (TrinketConvert.CanConvert<DateTimeTrinket>(Trinket) && TrinketConvert.CanConvert<NumericTrinket>(o))
            {
                var date = TrinketConvert.Convert<DateTimeTrinket>(Trinket).Value;
                var delta = (double)TrinketConvert.Convert<NumericTrinket>(o).Value;
                // Subtracts by adding the negated day count; a delta of 2.5 moves the date back 60
                // hours.
                return new TrinketValueObject(new DateTimeTrinket(date.AddDays(-1.0 * delta)));
            }
            else
                return new UndefinedValue();
        }

        public IValue Times(IValue other)
        {
            var o = ThrowIfUndefined(other);
            if (TrinketConvert.CanConvert<NumericTrinket>(Trinket) && TrinketConvert.CanConvert<NumericTrinket>(o))
            {
                return new TrinketValueObject(new NumericTrinket(TrinketConvert.Convert<NumericTrinket>(Trinket).Value * TrinketConvert.Convert<NumericTrinket>(o).Value));
            }
            else
                return new UndefinedValue();
        }

        public IValue Mod(IValue other)
        {
            var o = ThrowIfUndefined(other);
            if (TrinketConvert.CanConvert<NumericTrinket>(Trinket) && TrinketConvert.CanConvert<NumericTrinket>(o))
            {
                // Uses decimal remainder; a zero divisor throws DivideByZeroException, which is
                // not caught here, rather than returning undefined.
                return new TrinketValueObject(new NumericTrinket(TrinketConvert.Convert<NumericTrinket>(Trinket).Value % TrinketConvert.Convert<NumericTrinket>(o).Value));
            }
            else
                return new UndefinedValue();
        }

        public IValue Through(IValue other)
        {
            var o = ThrowIfUndefined(other);
            if (TrinketConvert.CanConvert<NumericTrinket>(Trinket) && TrinketConvert.CanConvert<NumericTrinket>(o))
            {
                // Decimal division; dividing by zero throws DivideByZeroException instead of
                // producing undefined.
                return new TrinketValueObject(new NumericTrinket(TrinketConvert.Convert<NumericTrinket>(Trinket).Value / TrinketConvert.Convert<NumericTrinket>(o).Value));
            }
            else
                return new UndefinedValue();
        }

        public IValue UnaryMinus()
        {
            if (TrinketConvert.CanConvert<NumericTrinket>(Trinket))
            {
                return new TrinketValueObject(new NumericTrinket(TrinketConvert.Convert<NumericTrinket>(Trinket).Value * -1));
            }
            else
                return new UndefinedValue();
        }

        public IValue GreaterThan(IValue other)
        {
            var o = ThrowIfUndefined(other);
            try
            {
                // CompareTo receives the raw right-hand trinket; any exception it throws is caught
                // by the bare catch and reported as undefined.
                return new TrinketValueObject(new BooleanTrinket(Trinket.CompareTo(o) > 0));
            }
            catch
            {
                return new UndefinedValue();
            }
        }

        public IValue GreaterThanOrEquals(IValue other)
        {
            var o = ThrowIfUndefined(other);
            try
            {
                return new TrinketValueObject(new BooleanTrinket(Trinket.CompareTo(o) >= 0));
            }
            catch
            {
                return new UndefinedValue();
            }
        }

        public IValue LessThan(IValue other)
        {
            var o = ThrowIfUndefined(other);
            try
            {
                return new TrinketValueObject(new BooleanTrinket(Trinket.CompareTo(o) < 0));
            }
            catch
            {
                return new UndefinedValue();
            }
        }

        public IValue LessThanOrEquals(IValue other)
        {
            var o = ThrowIfUndefined(other);
            try
            {
                return new TrinketValueObject(new BooleanTrinket(Trinket.CompareTo(o) <= 0));
            }
            catch
            {
                return new UndefinedValue();
            }
        }

        public IValue Equals(IValue other)
        {
            var o = ThrowIfUndefined(other);
            try
            {
                // Unlike the ordering operators, a failed comparison counts as not equal, so
                // Equals and NotEquals always return a boolean once the operand unwraps to a
                // trinket.
                return new TrinketValueObject(new BooleanTrinket(Trinket.CompareTo(o) == 0));
            }
            catch
            {
                return new TrinketValueObject(new BooleanTrinket(false));
            }
        }

        public IValue NotEquals(IValue other)
        {
            var o = ThrowIfUndefined(other);
            try
            {
                return new TrinketValueObject(new BooleanTrinket(!(Trinket.CompareTo(o) == 0)));
            }
            catch
            {
                return new TrinketValueObject(new BooleanTrinket(true));
            }
        }

        public IValue And(IValue other)
        {
            var o = ThrowIfUndefined(other);
            // Both operands are already values when this runs, so && only combines two booleans
            // and short-circuits nothing in the script.
            if (TrinketConvert.CanConvert<BooleanTrinket>(Trinket) && TrinketConvert.CanConvert<BooleanTrinket>(o))
            {
                return new TrinketValueObject(new BooleanTrinket(TrinketConvert.Convert<BooleanTrinket>(Trinket).Value && TrinketConvert.Convert<BooleanTrinket>(o).Value));
            }
            else
                return new UndefinedValue();
        }

        public IValue Or(IValue other)
        {
            var o = ThrowIfUndefined(other);
            if (TrinketConvert.CanConvert<BooleanTrinket>(Trinket) && TrinketConvert.CanConvert<BooleanTrinket>(o))
            {
                return new TrinketValueObject(new BooleanTrinket(TrinketConvert.Convert<BooleanTrinket>(Trinket).Value || TrinketConvert.Convert<BooleanTrinket>(o).Value));
            }
            else
                return new UndefinedValue();
        }

        public IValue Not()
        {
            if (TrinketConvert.CanConvert<BooleanTrinket>(Trinket))
            {
                return new TrinketValueObject(new BooleanTrinket(!TrinketConvert.Convert<BooleanTrinket>(Trinket).Value));
            }
            else
                return new UndefinedValue();
        }

        public IValue Dot(string symbol)
        {
            // On a record, returns the named field's value; on a record set, returns a tuple of
            // that column across all rows, so column x of a three-row table gives a three-member
            // tuple. Unknown names and other trinket types give undefined.
            if (Trinket is RecordTrinket)
            {
                var record = Trinket as RecordTrinket;
                if (record.ContainsKey(symbol))
                    return new TrinketValueObject(record[symbol]);
            }
            else if (Trinket is RecordSetTrinket)
            {
                var table = Trinket as RecordSetTrinket;
                if (table.Contract.FieldNames.Contains(symbol))
                {
                    var result = new TupleTrinket();
                    // Reads the whole table once; the using block disposes the reader when the
                    // loop ends.
                    using (var reader = table.GetReader())
                    {
                        while (reader.Read())
                        {
                            result.Members.Add(reader[symbol]);
                        }
                    }
                    return new TrinketValueObject(result);
                }
            }
            return new UndefinedValue();
        }

        public bool IsTruthy
        {
            // Only a value convertible to a boolean true is truthy; numbers, strings and anything
            // TrinketConvert cannot turn into a boolean count as false.
            get { return TrinketConvert.CanConvert<BooleanTrinket>(Trinket) && TrinketConvert.Convert<BooleanTrinket>(Trinket).Value; }
        }

        public IValue Filter(ExpressionNode node, IExpressionScope scope, bool exclude)
        {
            // Every call throws NotSupportedException; this value type has no filter behavior.
            throw new NotSupportedException("Filtering is not supported for this value.");
        }

        public IValue In(IValue other)
        {
            // Handles only a simple trinket on the left and a tuple on the right. Membership is
            // CompareTo equality and stops at the first match; an empty tuple gives false.
            if (Trinket is SimpleTrinket)
            {
                var s = Trinket as SimpleTrinket;
                // Unwrapped only after the left side is known to be simple, so an undefined right
                // operand paired with a non-simple left returns undefined instead of throwing.
                var o = ThrowIfUndefined(other);
                if (o is TupleTrinket)
                {
                    foreach (var oo in (o as TupleTrinket).Members)
                    {
                        if (s.CompareTo(oo) == 0)
                            return new TrinketValueObject(new BooleanTrinket(true));
                    }
                    return new TrinketValueObject(new BooleanTrinket(false));
                }
            }
            return new UndefinedValue();
        }

        public bool CanBeIterated
        {
            // Record sets iterate as rows, tuples as members and strings as characters.
            get { return Trinket is RecordSetTrinket || Trinket is StringTrinket || Trinket is TupleTrinket; }
        }

        public IEnumerable<IValue> Iterate()
        {
            {
                // Because this is an iterator method, the check runs on the first MoveNext, not
                // when Iterate is called.
                if (!CanBeIterated)
                    throw new InvalidOperationException("This trinket type cannot be iterated.");

                if (Trinket is RecordSetTrinket)
                {
                    var table = Trinket as RecordSetTrinket;
                    using (var reader = table.GetReader())
                    {
                        while (reader.Read())
                        {
                            // Each row becomes a record trinket built against the table's
                            // contract; the reader stays open until enumeration finishes or the
                            // enumerator is disposed.
                            yield return new TrinketValueObject(reader.ToRecordTrinket(table.Contract));
                        }
                    }
                }
                else if (Trinket is TupleTrinket)
                {
                    var tuple = Trinket as TupleTrinket;
                    foreach (var t in tuple.Members)
                    {
                        yield return new TrinketValueObject(t);
                    }
                }
                else
                {
                    var s = (Trinket as StringTrinket).Value;
                    foreach (var c in s)
                    {
                        // Each UTF-16 char becomes a one-character string, so a surrogate pair
                        // yields two items.
                        yield return new TrinketValueObject(new StringTrinket(c.ToString()));
                    }
                }
            }
        }

        public IValue Call(IEnumerable<IValue> arguments, IFunctionLibrary library, IExpressionScope scope, ILiteralAdapter adapter)
        {
            // These values are not callable; every call returns undefined without looking at the
            // arguments.
            return new UndefinedValue();
        }

        private Trinket ThrowIfUndefined(IValue value)
        {
            // An undefined operand throws a plain Exception; any other value that is not a
            // TrinketValueObject makes the cast throw InvalidCastException.
            if (value is UndefinedValue)
                throw new Exception("Undefined value");
            var t = (TrinketValueObject)value;
            return t.Trinket;
        }
    }
}
