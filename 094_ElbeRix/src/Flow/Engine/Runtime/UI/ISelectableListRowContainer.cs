/*
 * Internal container whose list rows, addressed by index, can be queried for selection and set as
 * selected or not.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI
{
    internal interface ISelectableListRowContainer
    {
        bool IsListRowSelected(int index);
        void SetListRowSelected(int index, bool value);
    }
}
