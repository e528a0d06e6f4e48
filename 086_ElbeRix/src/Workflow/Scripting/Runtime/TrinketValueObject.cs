/*
 * Gives a single trinket the arithmetic, comparison, logical, membership, member-access and
 * iteration behaviour the script evaluator expects of a value. Binary operators pass the right
 * operand through ThrowIfUndefined. They then use TrinketConvert to check that both sides can be
 * read as the needed trinket type, and wrap a newly built result. When no rule fits, they return
 * UndefinedValue rather than throwing, so the error surfaces only when that result is later used
 * as an operand. Record sets are read through readers that each call opens and disposes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ElbeRix.Connector.Data;
using ElbeRix.Extensions.Culture;
using ElbeRix.Workflow.Scripting.Compilation;
using ElbeRix.Workflow.Scripting.Runtime.Functions;
using ElbeRix.Workflow.Trinkets;

namespace ElbeRix.Workflow.Scripting.Runtime
{
	/// <summary>
	/// An <see cref="IValue"/> implementation based on a <see cref="Trinket"/>.
	/// </summary>
	internal class TrinketValueObject : IValue
	{
		public TrinketValueObject(Trinket trinket)
		{
			Trinket = trinket;
		}

		/// <summary>
		/// Gets the <see cref="Trinket"/> this value object is based on.
		/// </summary>
		public Trinket Trinket { get; private set; }

		public string Alias { get; set; }

		/// <summary>
		/// The numeric case is tried first, so it wins whenever both sides convert to numbers.
		/// Otherwise a date is shifted by a number of days: a midnight timestamp plus 1.5 becomes
		/// noon of the next day.
		/// </summary>
		public IValue Plus(IValue other)
		{
			var otherTrinket = ThrowIfUndefined(other);

			if (TrinketConvert.CanConvert<NumericTrinket>(Trinket) &&
				TrinketConvert.CanConvert<NumericTrinket>(otherTrinket))
			{
				return new TrinketValueObject(new NumericTrinket(TrinketConvert.Convert<NumericTrinket>(Trinket).Value + TrinketConvert.Convert<NumericTrinket>(otherTrinket).Value));
			}
			if (TrinketConvert.CanConvert<DateTimeTrinket>(Trinket) &&
				TrinketConvert.CanConvert<NumericTrinket>(otherTrinket))
			{
				DateTime dt = TrinketConvert.Convert<DateTimeTrinket>(Trinket).Value;
				// The decimal day count is cast to double for AddDays, so fractions of a day are
				// kept.
				decimal days = TrinketConvert.Convert<NumericTrinket>(otherTrinket).Value;

				return new TrinketValueObject(new DateTimeTrinket(dt.AddDays((double)days)));
			}

			return new UndefinedValue();
		}

		/// <summary>
		/// Joins records and record sets into a new record set, or joins two strings; any other
		/// pair gives UndefinedValue.
		/// </summary>
		public IValue Concat(IValue other)
		{
			var otherTrinket = ThrowIfUndefined(other);

			if ((Trinket is RecordSetTrinket || Trinket is RecordTrinket) && (otherTrinket is RecordSetTrinket || otherTrinket is RecordTrinket))
			{
				var dataSet = new List<Dictionary<string, Trinket>>();
				// The left operand fixes the result's columns. Right-hand fields outside them are
				// dropped, and fields the right side lacks are simply absent from its row
				// dictionaries.
				var fields = Trinket is RecordTrinket ? ((RecordTrinket) Trinket).Keys : ((RecordSetTrinket) Trinket).Contract.FieldNames;

				if (Trinket is RecordSetTrinket)
				{
					using (var reader = ((RecordSetTrinket)Trinket).GetReader())
					{
						while (reader.Read())
						{
							// Pairs each field name with its position, so the reader's trinket at
							// that index is stored under the name; fields A,B take trinkets 0 and
							// 1.
							dataSet.Add(fields.Select((f, i) => new {Field = f, Index = i}).ToDictionary(x => x.Field, x => reader.Trinkets.ElementAt(x.Index)));
						}
					}
				}
				else
				{
					// A single record becomes the one left-hand row, using its own dictionary.
					dataSet.Add(((RecordTrinket)Trinket).Dictionary);
				}
				

				if (otherTrinket is RecordTrinket)
				{
					var record = (RecordTrinket) otherTrinket;

					// Only the record's keys that also appear among the left-hand fields are kept.
					dataSet.Add((record.Keys.Where(k => fields.Contains(k)).ToDictionary(k => k, k => record[k])));
				}
				else
				{
					var rs = (RecordSetTrinket)otherTrinket;

					using (var reader = rs.GetReader())
					{
						while (reader.Read())
						{
							// Columns are matched by name rather than position, so the right set's
							// field order may differ from the left's.
							dataSet.Add(
								rs.Contract.FieldNames
								  .Select((f, i) => new { Field = f, Index = i })
								  .Where(x => fields.Contains(x.Field))
								  .ToDictionary(x => x.Field, x => reader.Trinkets.ElementAt(x.Index)));
						}
					}
				}

				// The collected rows stay in memory behind a serializable provider, under a
				// contract built from the left-hand fields.
				return new TrinketValueObject(new RecordSetTrinket(new RecordSetContract(fields), 
					new RecordSetTrinket.SerializableRecordSetTrinketProvider(dataSet, fields)));
			}

			// String joining is reached only when the record case does not apply.
			if (TrinketConvert.CanConvert<StringTrinket>(Trinket) &&
				TrinketConvert.CanConvert<StringTrinket>(otherTrinket))
			{
				return new TrinketValueObject(new StringTrinket(
						TrinketConvert.Convert<StringTrinket>(Trinket).Value +
						TrinketConvert.Convert<StringTrinket>(otherTrinket).Value
					));
			}

			return new UndefinedValue();
		}

		public IValue Minus(IValue other)
		{
			var otherTrinket = ThrowIfUndefined(other);

			if (TrinketConvert.CanConvert<NumericTrinket>(Trinket) &&
				TrinketConvert.CanConvert<NumericTrinket>(otherTrinket))
			{
				return new TrinketValueObject(new NumericTrinket(TrinketConvert.Convert<NumericTrinket>(Trinket).Value - TrinketConvert.Convert<NumericTrinket>(otherTrinket).Value));
			}
			if (TrinketConvert.CanConvert<DateTimeTrinket>(Trinket) &&
				TrinketConvert.CanConvert<NumericTrinket>(otherTrinket))
			{
				DateTime dt = TrinketConvert.Convert<DateTimeTrinket>(Trinket).Value;
				decimal days = TrinketConvert.Convert<NumericTrinket>(otherTrinket).Value;

				// The day count is negated before AddDays, so subtracting 2 moves the value two
				// days back.
				return new TrinketValueObject(new DateTimeTrinket(dt.AddDays((double)(-1 * days))));
			}
			return new UndefinedValue();
		}

		public IValue Times(IValue other)
		{
			var otherTrinket = ThrowIfUndefined(other);

			if (TrinketConvert.CanConvert<NumericTrinket>(Trinket) &&
				TrinketConvert.CanConvert<NumericTrinket>(otherTrinket))
			{
				return new TrinketValueObject(new NumericTrinket(TrinketConvert.Convert<NumericTrinket>(Trinket).Value * TrinketConvert.Convert<NumericTrinket>(otherTrinket).Value));
			}
			return new UndefinedValue();
		}

		public IValue Mod(IValue other)
		{
			var otherTrinket = ThrowIfUndefined(other);

			if (TrinketConvert.CanConvert<NumericTrinket>(Trinket) &&
				TrinketConvert.CanConvert<NumericTrinket>(otherTrinket))
			{
				// Decimal remainder by zero throws DivideByZeroException here instead of yielding
				// UndefinedValue.
				return new TrinketValueObject(new NumericTrinket(TrinketConvert.Convert<NumericTrinket>(Trinket).Value % TrinketConvert.Convert<NumericTrinket>(otherTrinket).Value));
			}
			return new UndefinedValue();
		}

		public IValue Through(IValue other)
		{
			var otherTrinket = ThrowIfUndefined(other);

			if (TrinketConvert.CanConvert<NumericTrinket>(Trinket) &&
				TrinketConvert.CanConvert<NumericTrinket>(otherTrinket))
			{
				// Decimal division by zero throws DivideByZeroException here instead of yielding
				// UndefinedValue.
				return new TrinketValueObject(new NumericTrinket(TrinketConvert.Convert<NumericTrinket>(Trinket).Value / TrinketConvert.Convert<NumericTrinket>(otherTrinket).Value));
			}
			return new UndefinedValue();
		}

		public IValue UnaryMinus()
		{
			if (TrinketConvert.CanConvert<NumericTrinket>(Trinket))
			{
				return new TrinketValueObject(new NumericTrinket(TrinketConvert.Convert<NumericTrinket>(Trinket).Value * Decimal.MinusOne));
			}
			return new UndefinedValue();
		}

		public IValue GreaterThan(IValue other)
		{
			var otherTrinket = ThrowIfUndefined(other);

			// Ordering relies on Trinket.CompareTo; any exception it raises, such as for
			// incomparable types, becomes UndefinedValue.
			try
			{
				
				return new TrinketValueObject(new BooleanTrinket(Trinket.CompareTo(otherTrinket) > 0));
			}
			catch
			{
				return new UndefinedValue();
			}
		}

		public IValue GreaterThanOrEquals(IValue other)
		{
			var otherTrinket = ThrowIfUndefined(other);

			try
			{
				return new TrinketValueObject(new BooleanTrinket(Trinket.CompareTo(otherTrinket) >= 0));
			}
			catch
			{
				return new UndefinedValue();
			}
		}

		public IValue LessThan(IValue other)
		{
			var otherTrinket = ThrowIfUndefined(other);

			try
			{
				return new TrinketValueObject(new BooleanTrinket(Trinket.CompareTo(otherTrinket) < 0));
			}
			catch
			{
				return new UndefinedValue();
			}
		}

		public IValue LessThanOrEquals(IValue other)
		{
			var otherTrinket = ThrowIfUndefined(other);

			try
			{
				return new TrinketValueObject(new BooleanTrinket(Trinket.CompareTo(otherTrinket) <= 0));
			}
			catch
			{
				return new UndefinedValue();
			}
		}

		/// <summary>
		/// Unlike the ordering operators, a comparison that throws gives a definite false, so
		/// values that cannot be compared count as unequal.
		/// </summary>
		public IValue Equals(IValue other)
		{
			var otherTrinket = ThrowIfUndefined(other);

			try
			{
				return new TrinketValueObject(new BooleanTrinket(Trinket.CompareTo(otherTrinket) == 0));
			}
			catch
			{
				return new TrinketValueObject(new BooleanTrinket(false));
			}
		}

		/// <summary>
		/// Mirrors Equals: a comparison that throws counts as not equal and gives true.
		/// </summary>
		public IValue NotEquals(IValue other)
		{
			var otherTrinket = ThrowIfUndefined(other);

			try
			{
				return new TrinketValueObject(new BooleanTrinket(Trinket.CompareTo(otherTrinket) != 0));
			}
			catch
			{
				return new TrinketValueObject(new BooleanTrinket(true));
			}
		}

		/// <summary>
		/// Both operands must convert to booleans; otherwise the result is UndefinedValue, even
		/// when one side alone would decide it.
		/// </summary>
		public IValue And(IValue other)
		{
			var otherTrinket = ThrowIfUndefined(other);

			if (TrinketConvert.CanConvert<BooleanTrinket>(Trinket) &&
				TrinketConvert.CanConvert<BooleanTrinket>(otherTrinket))
			{
				return new TrinketValueObject(new BooleanTrinket(TrinketConvert.Convert<BooleanTrinket>(Trinket).Value &&
				                                                 TrinketConvert.Convert<BooleanTrinket>(otherTrinket).Value));
			}
			return new UndefinedValue();
		}

		public IValue Or(IValue other)
		{
			var otherTrinket = ThrowIfUndefined(other);

			if (TrinketConvert.CanConvert<BooleanTrinket>(Trinket) &&
				TrinketConvert.CanConvert<BooleanTrinket>(otherTrinket))
			{
				return new TrinketValueObject(new BooleanTrinket(TrinketConvert.Convert<BooleanTrinket>(Trinket).Value ||
				                                                 TrinketConvert.Convert<BooleanTrinket>(otherTrinket).Value));
			}
			return new UndefinedValue();
		}

		public IValue Not()
		{
			if (TrinketConvert.CanConvert<BooleanTrinket>(Trinket))
			{
				return new TrinketValueObject(new BooleanTrinket(!TrinketConvert.Convert<BooleanTrinket>(Trinket).Value));
			}
			return new UndefinedValue();
		}

		/// <summary>
		/// On a record this reads one field. On a record set it collects that column from every row
		/// into a tuple, in reader order. Unknown fields and other trinket types give
		/// UndefinedValue.
		/// </summary>
		public IValue Dot(string symbol)
		{
			if (Trinket is RecordTrinket)
			{
				var rec = Trinket as RecordTrinket;
				if (rec.ContainsKey(symbol))
				{
					return new TrinketValueObject(rec[symbol]);
				}
			}
			else if (Trinket is RecordSetTrinket)
			{
				var rs = Trinket as RecordSetTrinket;
				if (rs.Contract.FieldNames.Contains(symbol))
				{
					var tuple = new TupleTrinket();

					using (var reader = rs.GetReader())
					{
						while (reader.Read())
						{
							tuple.Members.Add(reader[symbol]);
						}
					}

					return new TrinketValueObject(tuple);
				}
			}
			return new UndefinedValue();
		}

		/// <summary>
		/// Only a trinket that converts to a boolean true is truthy; anything that cannot convert
		/// counts as false.
		/// </summary>
		public bool IsTruthy
		{
			get
			{
				return TrinketConvert.CanConvert<BooleanTrinket>(Trinket) && TrinketConvert.Convert<BooleanTrinket>(Trinket).Value;
			}
		}

		public IValue Filter(ExpressionNode node, IExpressionScope scope, bool exclude)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Membership works only with a simple trinket on the left and a tuple on the right,
		/// stopping at the first member that compares equal. Any other pair gives UndefinedValue,
		/// and an undefined right operand throws only when the left side is simple.
		/// </summary>
		public IValue In(IValue other)
		{
			if (Trinket is SimpleTrinket)
			{
				var simpleTrinket = Trinket as SimpleTrinket;
				var otherTrinket = ThrowIfUndefined(other);


				if (otherTrinket is TupleTrinket)
				{
					foreach (var o in ((TupleTrinket) otherTrinket).Members)
					{
						if (simpleTrinket.CompareTo(o) == 0)
						{
							return new TrinketValueObject(new BooleanTrinket(true));
						}
					}

					return new TrinketValueObject(new BooleanTrinket(false));
				}
			}
			return new UndefinedValue();
		}

		public bool CanBeIterated
		{
			get { return Trinket is RecordSetTrinket || Trinket is StringTrinket || Trinket is TupleTrinket; }
		}

		/// <summary>
		/// Because this is an iterator, the CanBeIterated check runs when enumeration starts, not
		/// when Iterate is called. Record sets yield one record per row, tuples yield their
		/// members, and strings yield one single-character string per char.
		/// </summary>
		public IEnumerable<IValue> Iterate()
		{
			if (!CanBeIterated)
			{
				throw new InvalidOperationException("This trinket type cannot be iterated.");
			}

			if (Trinket is RecordSetTrinket)
			{
				var rs = Trinket as RecordSetTrinket;
				// The using block spans the yields, so the reader stays open until enumeration
				// ends or the enumerator is disposed.
				using (var reader = rs.GetReader())
				{
					while (reader.Read())
					{
						yield return new TrinketValueObject(reader.ToRecordTrinket(rs.Contract));
					}
				}
			}
			else if (Trinket is TupleTrinket)
			{
				var tup = Trinket as TupleTrinket;
				foreach (var trinket in tup.Members)
				{
					yield return new TrinketValueObject(trinket);
				}
			}
			else
			{
				foreach (var ch in (Trinket as StringTrinket).Value)
				{
					yield return new TrinketValueObject(new StringTrinket(ch.ToString()));
				}
			}
		}

		/// <summary>
		/// Trinket values cannot be called; a call always yields UndefinedValue.
		/// </summary>
		public IValue Call(IEnumerable<IValue> arguments, IFunctionLibrary library, IExpressionScope scope, ILiteralAdapter adapter)
		{
			return new UndefinedValue();
		}

		/// <summary>
		/// Hands back the operand's trinket and throws on UndefinedValue, so failed earlier
		/// operations stop evaluation. Any other non-TrinketValueObject IValue fails the cast.
		/// </summary>
		private Trinket ThrowIfUndefined(IValue value)
		{
			if (value is UndefinedValue)
			{
				throw new Exception("Undefined value");
			}
			return ((TrinketValueObject) value).Trinket;
		}
	}
}
