/*
 * Visitor over the nine concrete Trinket kinds, with one void Visit overload each. A new Trinket
 * kind needs an overload here and in the generic visitor.
 */
namespace ElbeRix.Flow.Engine.Runtime.Data
{
    public interface ITrinketVisitor
    {
        void Visit(StringTrinket stringTrinket);
        void Visit(NumericTrinket numericTrinket);
        void Visit(BooleanTrinket booleanTrinket);
        void Visit(DateTimeTrinket dateTimeTrinket);
        void Visit(BinaryStreamTrinket binaryStreamTrinket);
        void Visit(RecordTrinket recordTrinket);
        void Visit(TableTrinket tableTrinket);
        void Visit(NilRecordTrinket nilRecordTrinket);
        void Visit(TupleTrinket tupleTrinket);
    }
}
