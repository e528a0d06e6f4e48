/*
 * Result-returning twin of ITrinketVisitor. It has the same nine Trinket overloads, each yielding
 * a T, so a visit computes a value instead of acting through side effects.
 */
namespace ElbeRix.Flow.Engine.Runtime.Data
{
    public interface ITrinketVisitor<T>
    {
        T Visit(StringTrinket stringTrinket);
        T Visit(NumericTrinket numericTrinket);
        T Visit(BooleanTrinket booleanTrinket);
        T Visit(DateTimeTrinket dateTimeTrinket);
        T Visit(BinaryStreamTrinket binaryStreamTrinket);
        T Visit(RecordTrinket recordTrinket);
        T Visit(TableTrinket tableTrinket);
        T Visit(NilRecordTrinket nilRecordTrinket);
        T Visit(TupleTrinket tupleTrinket);
    }
}
