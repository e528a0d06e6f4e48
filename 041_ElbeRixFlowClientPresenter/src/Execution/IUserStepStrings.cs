/*
 * Display strings a user step needs: the next and final button captions, the wording for removing
 * a sub-task item, yes and no answers, and a no-data text.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution
{
    public interface IUserStepStrings
    {
        string DefaultTextForNextButton { get; }
        string TextForFinalButton { get; }
        string RemoveSubTaskItem { get; }
        string Remove { get; }
        string Yes { get; }
        string No { get; }
        string NoData { get; }
    }
}
