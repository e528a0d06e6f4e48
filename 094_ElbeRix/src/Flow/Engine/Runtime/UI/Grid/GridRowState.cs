/*
 * Edit state of a grid row: unchanged, changed, added or removed.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI.Grid
{
    public enum GridRowState
    {
        Unchanged,
        Changed,
        Added,
        Removed
    }
}
