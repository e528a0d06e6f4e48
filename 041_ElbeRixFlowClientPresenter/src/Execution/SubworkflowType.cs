/*
 * Three subworkflow kinds; Classic, Errand and CheckItem are aliases that share values with them.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution
{
    public enum SubworkflowType
    {
        Verb = 0,
        Checklist = 1,
        Creation = 2,
        Classic = Verb,
        Errand = Creation,
        CheckItem = Checklist
    }
}
