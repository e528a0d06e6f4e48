/*
 * Visitor over the five grid cell kinds, covariant in its result type T.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI.Grid
{
    public interface IGridCellVisitor<out T>
    {
        T Visit(TextCell cell);
        T Visit(NumericCell cell);
        T Visit(ValueListCell cell);
        T Visit(CheckboxCell cell);
        T Visit(ComputedCell cell);
    }
}
