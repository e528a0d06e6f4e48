/*
 * Reads and sets the selected flag of a list row by its index.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public interface ISelectableListRowContainer
    {
        bool IsListRowSelected(int index);
        void SetListRowSelected(int index, bool value);
    }
}
