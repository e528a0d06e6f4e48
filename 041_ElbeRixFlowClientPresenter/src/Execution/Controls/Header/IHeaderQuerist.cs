/*
 * Supplies the header's text, the single value IHeaderView.Initialize takes.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Header
{
    public interface IHeaderQuerist
    {
        string Text();
    }
}
