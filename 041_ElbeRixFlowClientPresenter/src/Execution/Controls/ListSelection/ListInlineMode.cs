/*
 * Four display modes for list selection; Default is an alias of Automatic, value 0.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection
{
    public enum ListInlineMode
    {
        Automatic,
        Inline,
        Button,
        OneLine,
        Default = Automatic
    }
}
