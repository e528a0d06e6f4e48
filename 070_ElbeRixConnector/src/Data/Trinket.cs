/*
 * Root of the trinket hierarchy of connector values. It maps and converts .NET values to trinkets,
 * compares sequences lexicographically, and offers no-op hooks for moving binary data outside
 * serialization. Subclasses supply their native value, and the base comparison throws unless a
 * subclass overrides it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq;

namespace ElbeRix.Connector.Data
{
	[Serializable]
	[XmlInclude(typeof(BinaryStreamTrinket))]
	[XmlInclude(typeof(BufferedBinaryStreamTrinket))]
	[XmlInclude(typeof(DateTimeTrinket))]
	[XmlInclude(typeof(EnumerableTrinket))]
	[XmlInclude(typeof(NumericTrinket))]
	[XmlInclude(typeof(RecordSetTrinket))]
	[XmlInclude(typeof(RecordTrinket))]
	[XmlInclude(typeof(StringTrinket))]
	[XmlInclude(typeof(TextStreamTrinket))]
	[XmlInclude(typeof(BooleanTrinket))]
	public abstract class Trinket : IComparable
	{
		public abstract object ToNativeType();

		public static Type TypeFromNativeType(Type type)
		{
			var dictionary = new Dictionary<Type, Type>
			{
				{typeof(string), typeof(StringTrinket)},
				{typeof(int), typeof(NumericTrinket)},
				{typeof(decimal), typeof(NumericTrinket)},
				{typeof(decimal?), typeof(NumericTrinket)},
				{typeof(float), typeof(NumericTrinket)},
				{typeof(long), typeof(NumericTrinket)},
				{typeof(short), typeof(NumericTrinket)},
				{typeof(double), typeof(NumericTrinket)},
				{typeof(bool), typeof(BooleanTrinket)},
				{typeof(DateTime), typeof(DateTimeTrinket)},
				{typeof(IDictionary), typeof(RecordTrinket)},
				{typeof(Guid), typeof(StringTrinket)},
				{typeof(IEnumerable), typeof(EnumerableTrinket)},
				{typeof(object[]), typeof(EnumerableTrinket)},
				{typeof(byte[]), typeof(BufferedBinaryStreamTrinket)}
			};
			// Only exact type keys match: typeof(List<int>) is not a key and returns null even
			// though it implements IEnumerable, while decimal? maps to NumericTrinket.
			if (dictionary.ContainsKey(type))
			{
				return dictionary[type];
			}
			return null;
		}

		public static Trinket FromNativeType(object value)
		{
			if (value == null)
			{
				return new StringTrinket();
			}
			// The string test must come before the IEnumerable test, since a string is a sequence
			// of chars and would otherwise become an enumerable.
			if (value is string)
			{
				return new StringTrinket(value as string);
			}
			if (value is int || value is decimal || value is float || value is long || value is short || value is double || value is decimal?)
			{
				return new NumericTrinket(Convert.ToDecimal(value, System.Globalization.CultureInfo.CurrentCulture));
			}
			if (value is bool)
			{
				return new BooleanTrinket(Convert.ToBoolean(value, System.Globalization.CultureInfo.CurrentCulture));
			}
			if (value is DateTime)
			{
				return new DateTimeTrinket(Convert.ToDateTime(value, System.Globalization.CultureInfo.CurrentCulture));
			}
			if (value is Guid)
			{
				return new StringTrinket(value.ToString());
			}
			// Dictionaries and byte arrays are tested ahead of the enumerable branches because
			// both are enumerable, so bytes become one binary trinket rather than a list.
			if (value is IDictionary)
			{
				return new RecordTrinket(value as IDictionary);
			}
			if (value is byte[])
			{
				return new BufferedBinaryStreamTrinket(value as byte[]);
			}
			if (value is object[])
			{
				// Each element is converted recursively, so nested arrays become nested
				// EnumerableTrinkets.
				var list = (value as object[]).Select(FromNativeType).ToList();
				return new EnumerableTrinket(list);
			}
			if (value is IEnumerable)
			{
				var sequence = value as IEnumerable;
				return new EnumerableTrinket(sequence.Cast<object>().Select(FromNativeType));
			}
			// Types not listed above, such as byte or char, end here.
			throw new ArgumentException("Unsupported native type: " + value.GetType());
		}

		public override string ToString()
		{
			return GetType().FullName;
		}

		/// <summary>
		/// The base comparison always throws InvalidComparisonException, so types that support
		/// ordering must override it.
		/// </summary>
		public virtual int CompareTo(object obj)
		{
			if (obj == null)
			{
				throw new InvalidComparisonException(ToNativeType().GetType(), null);
			}
			var trinket = obj as Trinket;
			if (trinket != null)
			{
				throw new InvalidComparisonException(ToNativeType().GetType(), trinket.ToNativeType().GetType());
			}
			throw new InvalidComparisonException(ToNativeType().GetType(), obj.GetType());
		}

		protected static int CompareTo<T>(IEnumerable<T> lhs, IEnumerable<T> rhs, Func<T, T, int> pred = null) where T : IComparable
		{
			var lhsEnumerator = lhs.GetEnumerator();
			var rhsEnumerator = rhs.GetEnumerator();
			int result;
			do
			{
				var lhsNext = lhsEnumerator.MoveNext();
				var rhsNext = rhsEnumerator.MoveNext();

				// bool compares false below true, so the sequence that ends first ranks lower: 1,
				// 2 against 1, 2, 3 gives -1 once the left side runs out.
				result = lhsNext.CompareTo(rhsNext);
				if (result != 0)
				{
					return result;
				}
				if (!lhsNext || !rhsNext)
				{
					//at the end?...well, yes.
					return result;
				}

				// When pred is given, it replaces the elements' own CompareTo.
				result = pred == null ? lhsEnumerator.Current.CompareTo(rhsEnumerator.Current) : pred(lhsEnumerator.Current, rhsEnumerator.Current);
			} while (result == 0);
			return result;
		}

		/// <summary>
		/// The three binary hooks do nothing by default, and BufferedBinaryStreamTrinket overrides
		/// them.
		/// </summary>
		public virtual void TurnOffBinaryToStringConvertion()
		{
		}

		public virtual void GetBinaryData(Dictionary<Guid, byte[]> binaryData)
		{
		}

		public virtual void SetBinaryData(Dictionary<Guid, byte[]> binaryData)
		{
		}
	}
}
