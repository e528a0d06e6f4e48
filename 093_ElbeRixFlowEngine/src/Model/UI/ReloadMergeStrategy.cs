/*
 * On reload, chooses whether to keep my changes, keep their changes, or discard changes.
 */
namespace ElbeRix.Flow.Engine.Model.UI
{
    public enum ReloadMergeStrategy
    {
        KeepMyChanges = 0,
        KeepTheirChanges = 1,
        DiscardChanges = 2
    }
}
