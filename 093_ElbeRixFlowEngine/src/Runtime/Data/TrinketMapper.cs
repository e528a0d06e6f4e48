/*
 * Lets callers map a trinket to a value of type T with one delegate for each trinket kind, instead
 * of writing a visitor class. Map calls the trinket's Accept, which calls back the Visit overload
 * for its kind, and that overload invokes the delegate given for that kind. The static
 * TrinketMapper builds a SimpleTrinketPartialMapper from handlers for the string, numeric, boolean
 * and date-time kinds only.
 */
using System;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
	public static class TrinketMapper
	{
		public static SimpleTrinketPartialMapper<T> OnSimple<T>(
			Func<StringTrinket, T> onString,
			Func<NumericTrinket, T> onNumeric,
			Func<BooleanTrinket, T> onBoolean,
			Func<DateTimeTrinket, T> onDateTime)
		{
			return new SimpleTrinketPartialMapper<T>(onString, onNumeric, onBoolean, onDateTime);
		}
	}

	public class TrinketMapper<T> : ITrinketVisitor<T>
	{
		/// <summary>
		/// The handlers are fixed here because the setters are private. A null handler is stored as
		/// it is and throws NullReferenceException only when a trinket of that kind is mapped.
		/// </summary>
		public TrinketMapper(
			Func<StringTrinket, T> onString,
			Func<NumericTrinket, T> onNumeric,
			Func<BooleanTrinket, T> onBoolean,
			Func<DateTimeTrinket, T> onDateTime,
			Func<BinaryStreamTrinket, T> onBinaryStream,
			Func<RecordTrinket, T> onRecord,
			Func<TableTrinket, T> onTable,
			Func<TupleTrinket, T> onTuple,
			Func<NilRecordTrinket, T> onNilRecord)
		{
			OnString = onString;
			OnNumeric = onNumeric;
			OnBoolean = onBoolean;
			OnDateTime = onDateTime;
			OnBinaryStream = onBinaryStream;
			OnRecord = onRecord;
			OnTable = onTable;
			OnTuple = onTuple;
			OnNilRecord = onNilRecord;
		}

		/// <summary>
		/// The trinket's Accept picks the overload; e.g. a TupleTrinket calls Visit(TupleTrinket),
		/// which runs OnTuple.
		/// </summary>
		public T Map(Trinket trinket)
		{
			return trinket.Accept(this);
		}

		public Func<StringTrinket, T> OnString { get; private set; }
		public Func<NumericTrinket, T> OnNumeric { get; private set; }
		public Func<BooleanTrinket, T> OnBoolean { get; private set; }
		public Func<DateTimeTrinket, T> OnDateTime { get; private set; }
		public Func<BinaryStreamTrinket, T> OnBinaryStream { get; private set; }
		public Func<RecordTrinket, T> OnRecord { get; private set; }
		public Func<TableTrinket, T> OnTable { get; private set; }
		public Func<TupleTrinket, T> OnTuple { get; private set; }
		public Func<NilRecordTrinket, T> OnNilRecord { get; private set; }

		public T Visit(StringTrinket stringTrinket)
		{
			return OnString(stringTrinket);
		}

		public T Visit(NumericTrinket numericTrinket)
		{
			return OnNumeric(numericTrinket);
		}

		public T Visit(BooleanTrinket booleanTrinket)
		{
			return OnBoolean(booleanTrinket);
		}

		public T Visit(DateTimeTrinket dateTimeTrinket)
		{
			return OnDateTime(dateTimeTrinket);
		}

		public T Visit(BinaryStreamTrinket binaryStreamTrinket)
		{
			return OnBinaryStream(binaryStreamTrinket);
		}

		public T Visit(RecordTrinket recordTrinket)
		{
			return OnRecord(recordTrinket);
		}

		public T Visit(TableTrinket tableTrinket)
		{
			return OnTable(tableTrinket);
		}

		public T Visit(NilRecordTrinket nilRecordTrinket)
		{
			return OnNilRecord(nilRecordTrinket);
		}

		public T Visit(TupleTrinket tupleTrinket)
		{
			return OnTuple(tupleTrinket);
		}
	}
}
