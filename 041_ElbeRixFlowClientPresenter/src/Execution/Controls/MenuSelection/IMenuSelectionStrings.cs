/*
 * Texts for the menu selection view; only a cancel label.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.MenuSelection
{
    public interface IMenuSelectionStrings
    {
        string Cancel { get; }
    }
}
