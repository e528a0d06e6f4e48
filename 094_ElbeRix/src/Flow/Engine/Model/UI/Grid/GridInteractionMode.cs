/*
 * Grid interaction modes: view only, select one row, select many rows, or edit.
 */
namespace ElbeRix.Flow.Engine.Model.UI.Grid
{
    public enum GridInteractionMode {
        View,
        SelectSingle,
        SelectMany,
        Edit
    }
}
