/*
 * Internal grid column that saves the value of one row and returns a string.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI.Grid
{
    internal interface IWritableColumn
    {
        string SaveValue(System.Guid rowId);
    }
}
