/*
 * Visitor returning a T for each of the five grid column kinds. Unlike the cell visitor, T here is
 * invariant.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI.Grid
{
    public interface IGridColumnVisitor<T>
    {
        T Visit(TextColumn textColumn);
        T Visit(NumericColumn numericColumn);
        T Visit(ValueListColumn valueListColumn);
        T Visit(CheckboxColumn checkboxColumn);
        T Visit(ComputedColumn computedColumn);
    }
}
