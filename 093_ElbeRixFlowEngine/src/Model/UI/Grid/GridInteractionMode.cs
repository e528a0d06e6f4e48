/*
 * Grid interaction levels: view only, select one, select many, or edit.
 */
namespace ElbeRix.Flow.Engine.Model.UI.Grid
{
    public enum GridInteractionMode
    {
        View = 0,
        SelectSingle = 1,
        SelectMany = 2,
        Edit = 3
    }
}
