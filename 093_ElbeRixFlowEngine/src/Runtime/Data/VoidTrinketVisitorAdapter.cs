/*
 * Lets a visitor that returns nothing be used where an ITrinketVisitor<int> is required, such as a
 * trinket's Accept<T> method. Each Visit overload forwards the trinket to the matching overload on
 * VoidVisitor and then returns 0, a constant that carries no meaning.
 */
namespace ElbeRix.Flow.Engine.Runtime.Data
{
	public class VoidTrinketVisitorAdapter : ITrinketVisitor<int>
	{
		public VoidTrinketVisitorAdapter(ITrinketVisitor voidVisitor)
		{
			VoidVisitor = voidVisitor;
		}

		/// <summary>
		/// Set only by the constructor; every Visit call is forwarded to it.
		/// </summary>
		public ITrinketVisitor VoidVisitor { get; private set; }

		public int Visit(StringTrinket stringTrinket)
		{
			VoidVisitor.Visit(stringTrinket);
			return 0;
		}

		public int Visit(NumericTrinket numericTrinket)
		{
			VoidVisitor.Visit(numericTrinket);
			return 0;
		}

		public int Visit(BooleanTrinket booleanTrinket)
		{
			VoidVisitor.Visit(booleanTrinket);
			return 0;
		}

		public int Visit(DateTimeTrinket dateTimeTrinket)
		{
			VoidVisitor.Visit(dateTimeTrinket);
			return 0;
		}

		public int Visit(BinaryStreamTrinket binaryStreamTrinket)
		{
			VoidVisitor.Visit(binaryStreamTrinket);
			return 0;
		}

		public int Visit(RecordTrinket recordTrinket)
		{
			VoidVisitor.Visit(recordTrinket);
			return 0;
		}

		public int Visit(TableTrinket tableTrinket)
		{
			VoidVisitor.Visit(tableTrinket);
			return 0;
		}

		public int Visit(NilRecordTrinket nilRecordTrinket)
		{
			VoidVisitor.Visit(nilRecordTrinket);
			return 0;
		}

		public int Visit(TupleTrinket tupleTrinket)
		{
			VoidVisitor.Visit(tupleTrinket);
			return 0;
		}
	}
}
