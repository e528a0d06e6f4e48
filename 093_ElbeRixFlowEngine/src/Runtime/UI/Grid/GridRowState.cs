/*
 * Edit state of a grid row; Inserted is an alias of Added.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI.Grid
{
    public enum GridRowState
    {
        Unchanged = 0,
        Changed = 1,
        Added = 2,
        Removed = 3,
        Inserted = Added
    }
}
