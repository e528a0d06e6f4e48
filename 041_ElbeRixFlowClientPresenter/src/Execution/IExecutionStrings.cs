/*
 * Button and action labels for the execution page, such as quit, pause, back, reload and undo.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution
{
    public interface IExecutionStrings
    {
        string Quit { get; }
        string Cancel { get; }
        string Pause { get; }
        string Back { get; }
        string QuitWorkflow { get; }
        string Reload { get; }
        string ExpandUserStep { get; }
        string CollapseUserStep { get; }
        string Undo { get; }
    }
}
